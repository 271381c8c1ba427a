/*
 * Checks online for a newer app version and offers an update panel. On first launch Start stores
 * the installed version as the "skipvs" threshold. It then probes network reachability, fetches a
 * JSON version file, and after a one-second delay shows the panel when the remote version number
 * is above both the installed one and the threshold. Later only hides the panel, skip raises the
 * threshold to the remote version, and update opens the store page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MiniJSON;

public class UpdatePopup : MonoBehaviour
{
    public static UpdatePopup instance;

    public Text title;
    public Text content;
    public GameObject panelupdate;
    //Reachability probe and version file addresses
    public string probeUrl = "http://google.com";
    public string versionUrl = "https://raw.githubusercontent.com/example-user/Gaming/master/Plumber_IOS";
    string checkStr;
    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        if (!PlayerPrefs.HasKey("skipvs")){
            // Versions are stored as the number from GetNumbleOnStringVS, so later comparisons are
            // plain integer checks.
            PlayerPrefs.SetInt("skipvs", GetNumbleOnStringVS(Application.version));
            PlayerPrefs.Save();
        }
        StartCoroutine(GetDataInternet());
    }

    /// <summary>
    /// lấy dữ liệu vs trên internet
    /// </summary>
    /// <returns></returns>
    IEnumerator GetDataInternet()
    {
        // The first request only tests reachability; its content is ignored.
        WWW www = new WWW(probeUrl);

        yield return www;

        if (www.error != null)
        {
            Debug.Log("k có mạng");
        }
        else
        {
            WWW w = new WWW(versionUrl);
            yield return w;
            if (w.error != null)
            {
                Debug.Log("link chết");
            }
            else
            {
                checkStr = w.text;
                // The fetched text must be a JSON object whose "version" object holds "name",
                // "title" and "content".
                var jsonString = Json.Deserialize(checkStr) as Dictionary<string, object>;
                Dictionary<string, object> dataVs = (Dictionary<string, object>)jsonString["version"];
                // Example: installed "1.2" (1002000), remote "1.3" (1003000), skipvs 1002000 shows
                // the panel; after skip, skipvs is 1003000 and nothing shows until a higher
                // version appears.
                if ((GetNumbleOnStringVS(dataVs["name"].ToString()) > GetNumbleOnStringVS(Application.version)) && GetNumbleOnStringVS(dataVs["name"].ToString())> PlayerPrefs.GetInt("skipvs"))
                {
                    title.text = dataVs["title"].ToString();
                    content.text = dataVs["content"].ToString();

                    StartCoroutine(UpdateVs());
                }
             }
         }
     }
     //chuyển cái bản bản version thành số để so sánh
    int GetNumbleOnStringVS(string nameVs) {
        // Major, minor and patch take three digits each: "1.2.3" becomes 1002003 and "1.10" becomes
        // 1010000. Any other non-digit character makes int.Parse throw.
        string[] st = nameVs.Split('.');
        int numbleStrVs=0;
        for (int i = 0; i < 3; i++) {
                numbleStrVs = numbleStrVs * 1000 + (i < st.Length ? int.Parse(st[i]) : 0);
        }
        return numbleStrVs;
    }

    IEnumerator UpdateVs()
    {
        yield return new WaitForSeconds(1f);
        // The panel shows only if one is assigned.
        if (panelupdate != null)
        {
            panelupdate.SetActive(true);
        }
    }
    public void OnClicLater()
    {
        // skipvs is left unchanged, so the same version is offered again on the next launch.
        panelupdate.SetActive(false);
    }

    public void OnClicSkipVs()
    {
        panelupdate.SetActive(false);
        // Re-parses checkStr, which holds the fetched text whenever the panel was shown.
        var jsonString = Json.Deserialize(checkStr) as Dictionary<string, object>;
        Dictionary<string, object> dataVs = (Dictionary<string, object>)jsonString["version"];
        PlayerPrefs.SetInt("skipvs", GetNumbleOnStringVS(dataVs["name"].ToString()));
        PlayerPrefs.Save();
    }
    public void OnClicUpDate()
    {
        panelupdate.SetActive(false);
        // Only the panel is closed and the store page opened; skipvs stays as it was.
        Application.OpenURL("https://itunes.apple.com/vn/app/idYOUR_APP_ID");
    }
}
