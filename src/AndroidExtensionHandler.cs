using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ExecuteInEditMode also runs Start in the editor while not playing; that case returns before
/// touching WWW or the flags.
/// </summary>
[ExecuteInEditMode]
public class AndroidExtensionHandler : MonoBehaviour
{

    public GameObject errorMenu;
    public string key = string.Empty;
    public bool isReady, isMissing;

    #region non public vars
    string expPath;
    string mainPath;

    WWW req;
    #endregion

    void Start()
    {
        if (Application.isEditor && !Application.isPlaying) { return; }

        // On a device the first check only starts the WWW read and returns false while it is
        // pending, so isMissing may be set here and cleared later by StartRequest or OBBRoutine.
        if (!CheckForAccess())
        {
            isMissing = true;
            if (errorMenu)
            {
                errorMenu.SetActive(true);
            }
        }
        else
        {
            Debug.Log("[OBBLoader] Found OBB!");
            isReady = true;
        }
    }

    public void StartRequest()
    {
        if(!CheckForAccess())
        {
            StartCoroutine(OBBRoutine());
        }        
        else
        {
            // The read that Start began on a device has finished since and found the content.
            isReady = true;
            isMissing = false;
        }
    }

    IEnumerator OBBRoutine()
    {
        if(!Application.isEditor)
        {
            GooglePlayDownloader.InitService(key);
            expPath = GooglePlayDownloader.GetExpansionFilePath();
            if (expPath != null)
            {
                mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
                if (string.IsNullOrEmpty(mainPath))
                    GooglePlayDownloader.FetchOBB();
                // Polls every frame until the downloader reports a main OBB path.
                while (string.IsNullOrEmpty(mainPath))
                {
                    yield return new WaitForEndOfFrame();
                    mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
                }
                Debug.Log("[OBBLoader] Main OBB: " + mainPath);
                req = null;
            }
        }
        
        while (!CheckForAccess())
        {
            Debug.Log("[OBBLoader] Couldn't find external assets! Waiting...");
            // Dropping the finished request makes the next CheckForAccess issue a fresh read
            // instead of reusing the old result; a read still pending is kept until it finishes.
            if (req != null && req.isDone)
                req = null;
            yield return new WaitForSeconds(1f);
        }

        Debug.Log("[OBBLoader] Ready with request returning: " + req?.text);
        isReady = true;
        isMissing = false;
    }

    bool CheckForAccess()
    {
        if (Application.isEditor)
        {
            //If we're running in the editor, check for the publisher StreamingAsset.
            return System.IO.File.Exists(Application.streamingAssetsPath + "/publisher");
        }
        else
        {
            //If we're not making a new request, we need to try and access it again through WWW
            if(req == null)
            {
                req = new WWW(Application.streamingAssetsPath + "/publisher");
            }

            //If we're done with the request, return if we found something or not
            if(req.isDone)
            {
                //If not empty
                return (req.text.Length > 0);
            }
        }
        return false;
    }
}
