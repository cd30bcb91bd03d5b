/*
 * Waits for the AndroidExtensionHandler on the same object to report ready. It then loads the
 * asset bundle manifest, picks one bundle whose name starts with lesson, parses that bundle's JSON
 * text asset into Source and totals the video durations. Awake registers the singleton and the
 * bundle base URL before Start touches the manifest. isReady turns true only after a full
 * successful load, and FrameworkManager and MenuController poll it before they read Source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class AppManager : Singleton<AppManager>
{
    public bool isReady;
    public SourceStructure Source;
    public string SourceResourceURL = string.Empty;
    [SerializeField]
    public int selectionIndex = -1;

    /// <summary>
    /// Kept as a field so Start can poll it across frames; a null operation skips the wait.
    /// </summary>
    AssetBundles.AssetBundleLoadManifestOperation manifest_op;

    public float totalPlaybackTime = 0f;
    
    public void SetSourceData()
    {
    }

    public void Awake()
    {
        float timer = Time.realtimeSinceStartup;

        if (Application.isEditor && !Application.isPlaying) { return; }

        Init(this);
        AssetBundles.AssetBundleManager.SetSourceAssetBundleURL(Application.streamingAssetsPath + "/");
        Debug.Log("[AppManager] Awake took: " + (Time.realtimeSinceStartup - timer));
    }

    // Use this for initialization
    public IEnumerator Start ()
    {
        yield return new WaitForSeconds(0.5f);

        float timer = Time.realtimeSinceStartup;

        if(!Application.isEditor || Application.isPlaying)
        {
            AndroidExtensionHandler dl = GetComponent<AndroidExtensionHandler>();

            // Requires an AndroidExtensionHandler on this object, and polls its isReady once per
            // frame.
            while(!dl.isReady)
            {
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForEndOfFrame();
            
            Debug.Log("[AppManager] Starting up.");

            // Initialize AssetBundleManifest which loads the AssetBundleManifest object.
            manifest_op = AssetBundles.AssetBundleManager.Initialize();

            //Keep trying forever
            while (manifest_op != null && !manifest_op.IsDone())
            {
                yield return new WaitForEndOfFrame();
            }

            if (AssetBundles.AssetBundleManager.AssetBundleManifestObject == null)
            {
                Debug.Log("[AppManager] Failed to get Manifest Object! ");
            }
            else
            {
                Debug.Log("[AppManager] Finished manifest load procedure. After: " + (Time.realtimeSinceStartup - timer));

                //Check the list of our AssetBundles to find if we have more than 1 of a certain type (for now, only lessons)
                int count = 0;
                int match = -1;
                // Variant bundles are listed with their variant suffix, so a name like
                // lesson.intro splits into lesson and intro.
                string[] bundles = AssetBundles.AssetBundleManager.AssetBundleManifestObject.GetAllAssetBundlesWithVariant();

                for (int b = 0; b < bundles.Length; b++)
                {
                    if (bundles[b].Split('.')[0] == "lesson")
                    {
                        count++;
                        //Have to test for more than just one here, as it'll add a count all the time.
                        match = b;
                    }
                }

                // With several lesson bundles, selectionIndex picks one by its position in the
                // full bundles array, not among the lessons only. With exactly one lesson bundle,
                // the single match is used.
                if (count > 1)
                {
                    Debug.LogWarning("[AppManager] More than one lesson found. Loading " + bundles[selectionIndex]);
                    match = selectionIndex;
                }
                else if(match != -1)
                {
                    Debug.Log("[AppManager] Loading " + bundles[match]);
                }
                else
                {
                    // With no lesson bundle the coroutine ends and isReady stays false, so the
                    // managers waiting on it keep polling.
                    Debug.LogError("[AppManager] ERROR!");
                    yield break;
                }

                AssetBundles.AssetBundleManager.ActiveVariants = new string[] {bundles[match] };
                var variant = AssetBundles.AssetBundleManager.RemapVariantName("lesson");
                
                // The asset name is the second dot-separated part of the remapped name, so
                // lesson.intro loads an asset named intro.
                AssetBundles.AssetBundleLoadAssetOperation op = AssetBundles.AssetBundleManager.LoadAssetAsync(variant, variant.Split('.')[1], typeof(TextAsset));

                while (!op.IsDone())
                {
                    yield return new WaitForEndOfFrame();
                }

                Debug.Log("[AppManager] Finished Loading " + bundles[match] + " After: " + (Time.realtimeSinceStartup - timer));

                string data = op.GetAsset<TextAsset>().text;

                Source = JsonUtility.FromJson<SourceStructure>(data);

                totalPlaybackTime = 0f;

                foreach (Chapters c in Source.chapters)
                {
                    foreach (Sections s in c.sections)
                    {
                        foreach (Videos v in s.videos)
                        {
                            // The invariant culture keeps the dot as the decimal separator on
                            // every device locale, so 12.5 parses as twelve and a half.
                            totalPlaybackTime += float.Parse(v.duration, System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                }

                // The sum is divided by 60 and rounded to a whole number: 245 gives 4.08 and then
                // 4, while 150 gives 2.5 and rounds to the even 2.
                totalPlaybackTime = totalPlaybackTime / 60f;
                totalPlaybackTime = Mathf.RoundToInt(totalPlaybackTime);

                isReady = true;
                Debug.Log("[AppManager] Ready! Start took" + (Time.realtimeSinceStartup - timer));
            }
        }        
    }
}
