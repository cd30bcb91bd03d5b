/*
 * Registers itself as the singleton and waits for AppManager.isReady. It then writes the lesson
 * number and title to TitleText and loads the cover texture from the lesson bundle onto CoverArt's
 * material. It also forwards video requests to the VideoSequence player, and opens the URL stored
 * as text in the publisher streaming asset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FrameworkManager : Singleton<FrameworkManager>
{
    public TextMesh TitleText;
    public MeshRenderer CoverArt;
    public VideoSequence videoSequencePlayer;
    private Material coverMaterial;

    IEnumerator Start()
    {
        Init(this);

        while(!AppManager.Instance.isReady)
        {
            yield return new WaitForEndOfFrame();
        }

        //Set Title
        if(TitleText)
        {
            // The newline puts the title on a second line below the number.
            TitleText.text = AppManager.Instance.Source.number + ": \n" + AppManager.Instance.Source.title;
        }        

        //Cover Art
        if(CoverArt)
        {
            coverMaterial = CoverArt.material;
            // The bundle name is lesson. plus the safe title, and the asset name is the cover file
            // name up to its first dot, so cover.jpg would load an asset named cover.
            AssetBundles.AssetBundleLoadAssetOperation op = AssetBundles.AssetBundleManager.LoadAssetAsync("lesson." + AppManager.Instance.Source.safetitle, ConstantStrings.CoverFileName.Split('.')[0], typeof(Texture));

            while (!op.IsDone())
            {
                yield return new WaitForEndOfFrame();
            }
            if(op.GetAsset<Texture>())
            {
                coverMaterial.mainTexture = op.GetAsset<Texture>();
            }
            else
            {
                Debug.LogWarning("[FrameworkManager] No Cover Found!");
            }

            Debug.Log("[FrameworkManager] Done!");
        }
    }

    public void PlayVideo(int i = 0)
    {
        if(videoSequencePlayer)
        {
            videoSequencePlayer.PlayAtIndex(i);
        }
    }

    public void OpenWebsiteInBrowser()
    {
        //Find the publisher website in streaming Assets
        WWW req = new WWW(Application.streamingAssetsPath + "/publisher");

        // WWW loads asynchronously, so the URL is read in a coroutine once the request completes.
        StartCoroutine(OpenURLWhenReady(req));
    }

    IEnumerator OpenURLWhenReady(WWW request)
    {
        while (!request.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        if (request.text != null && request.text != string.Empty)
        {
            Application.OpenURL(request.text);
        }
        else
        {
            Debug.LogError("[FrameworkManager] No publisher website found at: " + request.url);
        }
    }

    public void QuitApplication()
    {
        Application.Quit();
    }
}
