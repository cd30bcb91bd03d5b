/*
 * Plays lesson videos on a VideoPlayer in two modes that switch on isPlaying. In menu mode, video
 * 1 loops muted into a 512x512 render texture on renderMaterial. In playing mode, the current clip
 * renders to the camera near plane with sound, and Update swaps canvases and cameras to match.
 * Each clip path is built under streaming assets from the source number and a 1-based index, and
 * one coroutine prepares and then plays it. Buttons, the end-of-clip event and the slider step
 * through the sequence or seek within a clip.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoSequence : MonoBehaviour
{
	VideoPlayer videoPlayer;
	RenderTexture rt;
	public Material renderMaterial;

	public GameObject videoCanvas;
	public CanvasGroup videoUIGroup;
	public GameObject menuCanvas;
	public Button closeButton;
	public Button playButton;
	public Button previousButton;
	public Button nextButton;
	public Text timeLabel;
	public Slider timeSlider;
	public Sprite playSprite;
	public Sprite pauseSprite;

	Camera[] cameras;
	System.TimeSpan current;
	System.TimeSpan duration;
	bool isScrubbing;
	/// <summary>
	/// The 1-based clip position, joined into the file name and capped by the video count in
	/// NextVideo.
	/// </summary>
	int currentIndex = 1;
	bool isPlaying;
	float lastInputTime = 0;
	Texture defaultTexture;
	Coroutine routine;

	/// <summary>
	/// Runs from Start, and from Update whenever the video camera is out of step with isPlaying. It
	/// needs the AudioSource that Awake wires to track 0.
	/// </summary>
	void UpdateRenderMode()
	{
		videoPlayer.renderMode = isPlaying ? VideoRenderMode.CameraNearPlane : VideoRenderMode.RenderTexture;
		if (videoPlayer.canSetSkipOnDrop)
			videoPlayer.skipOnDrop = true;
		if (!isPlaying)
		{
			Debug.Log("[VideoPlayer] Playing: " + AppManager.Instance.Source.number + "_" + 1 + ".mp4");
			// Menu mode always restarts clip 1 in a loop: number 7 gives <streaming
			// assets>/7/7_1.mp4.
			videoPlayer.url = Application.streamingAssetsPath + "/" + AppManager.Instance.Source.number + "/" + AppManager.Instance.Source.number + "_" + 1 + ".mp4";

			videoPlayer.isLooping = true;
			StartPlaybackAfterPrep();
			videoPlayer.SetDirectAudioMute(0, true);
			videoPlayer.GetTargetAudioSource(0).mute = true;
			Screen.sleepTimeout = SleepTimeout.SystemSetting; // go to the system setting of sleep mode
		}
		else
		{
			videoPlayer.SetDirectAudioMute(0, false);
			videoPlayer.GetTargetAudioSource(0).mute = false;
			videoPlayer.isLooping = false;
			Screen.sleepTimeout = SleepTimeout.NeverSleep; // keep the screen awake while a video plays
		}
	}

	void _Play()
	{
		Debug.Log(Application.streamingAssetsPath + ": " + Directory.Exists(Application.streamingAssetsPath));
		if (!AppManager.Instance.isReady)
			return;
		isPlaying = false;
		Debug.Log("[VideoPlayer] Playing: " + AppManager.Instance.Source.number + "_" + currentIndex + ".mp4");
		// Index 3 of source 7 resolves to <streaming assets>/7/7_3.mp4.
		videoPlayer.url = Application.streamingAssetsPath + "/" + AppManager.Instance.Source.number + "/" + AppManager.Instance.Source.number + "_" + currentIndex + ".mp4";
		StartPlaybackAfterPrep();
		Debug.Log("Playing: " + videoPlayer.url);
		isPlaying = true;
	}
	void StartPlaybackAfterPrep()
	{
		// Stopping the earlier routine keeps only one prepare-and-play wait alive when clips
		// change quickly.
		if (routine != null)
			StopCoroutine(routine);
		routine = StartCoroutine(PrepairAndPlayRoutine());
	}
	IEnumerator PrepairAndPlayRoutine()
	{
		videoPlayer.Prepare();
		while (!videoPlayer.isPrepared)
			yield return new WaitForEndOfFrame();
		videoPlayer.Play();
	}

	public void PlayAllFromStart()
	{
		currentIndex = 1;
		_Play();
	}
	public void PlayAtIndex(int i)
	{
		currentIndex = i;
		_Play();
	}

	void EndReached(VideoPlayer vp)
	{
		// The looping menu clip also raises loopPointReached, so only playing mode advances to the
		// next clip.
		if (isPlaying)
		{
			if (isScrubbing && EventSystem.current != null)
			{
				// Ending the drag in the input module lets the slider follow the next clip again.
				EventSystem.current.currentInputModule.DeactivateModule();
				isScrubbing = false;
			}
			NextVideo();
		}
	}
	void LogPrep(VideoPlayer vp)
	{
		Debug.Log("[VP] Prep completed!");
	}
	void LogError(VideoPlayer vp, string msg)
	{
		Debug.Log("[VP] Error: " + msg);
	}

	void NextVideo()
	{
		// Videos are numbered from 1 through the lesson; the last one has no next.
		int count = 0;
		// Two chapters with sections of 3 and 2 videos give a count of 5, so index 5 stops here.
		foreach (Chapters c in AppManager.Instance.Source.chapters)
			foreach (Sections s in c.sections)
				count += s.videos.Length;
		if (currentIndex >= count)
			return;
		videoPlayer.Stop();
		currentIndex++;
		videoPlayer.frame = 0;
		_Play();
	}
	void PreviousVideo()
	{
		if (currentIndex > 1)
		{
			videoPlayer.Stop();
			currentIndex--;
			videoPlayer.frame = 0;
			_Play();
		}
	}
	void TogglePause()
	{
		// Before preparation finishes, neither branch runs and a tap does nothing.
		if (videoPlayer.isPlaying)
			videoPlayer.Pause();
		else if (videoPlayer.isPrepared)
			videoPlayer.Play();
	}
	void ClosePlayer()
	{
		videoPlayer.Stop();
		// Update picks up the flag on the next frame, swaps canvases and cameras, and restarts the
		// muted menu loop.
		isPlaying = false;
	}

	public void _BeginScrubbing()
	{
		isScrubbing = true;
	}
	public void _UpdateScrubbing()
	{
		// The slider runs from 0 to 1, so 0.25 on a 120 s clip seeks to 30 s.
		videoPlayer.time = timeSlider.value * duration.TotalSeconds;
	}
	public void _EndScrubbing()
	{
		isScrubbing = false;
	}

	void Awake()
	{
		// Audio goes through an AudioSource, which is reused or added, so that UpdateRenderMode
		// can mute track 0.
		videoPlayer = GetComponent<VideoPlayer>();
		timeSlider.minValue = 0;
		timeSlider.maxValue = 1;
		videoPlayer.playOnAwake = false;
		videoPlayer.renderMode = VideoRenderMode.CameraNearPlane;
		videoPlayer.frame = 0;
		videoPlayer.prepareCompleted += LogPrep;
		videoPlayer.loopPointReached += EndReached;
		videoPlayer.errorReceived += LogError;
		closeButton.onClick.AddListener(ClosePlayer);
		playButton.onClick.AddListener(TogglePause);
		nextButton.onClick.AddListener(NextVideo);
		previousButton.onClick.AddListener(PreviousVideo);
		videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;

		videoPlayer.controlledAudioTrackCount = 1;


		AudioSource source = GetComponent<AudioSource>();
		if (!source)
			source = gameObject.AddComponent<AudioSource>();

		videoPlayer.SetTargetAudioSource(0, source);
	}

	IEnumerator Start()
	{
		while (!AppManager.Instance.isReady)
			yield return new WaitForEndOfFrame();
		// Cameras are gathered only once here, so cameras created later are never toggled.
		cameras = FindObjectsOfType<Camera>();
		// The previous texture is kept so OnDestroy and OnApplicationQuit can put it back on the
		// shared material.
		defaultTexture = renderMaterial.mainTexture;
		rt = new RenderTexture(512, 512, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
		renderMaterial.mainTexture = rt;
		videoPlayer.targetTexture = rt;
		UpdateRenderMode();
	}

	void Update()
	{
		if (!AppManager.Instance.isReady)
			return;
		// Check for user input
		if (Input.anyKey || Input.touches.Length > 0 || Input.GetMouseButtonDown(0))
			lastInputTime = Time.time;

		// Update Canvases
		menuCanvas.SetActive(!isPlaying);
		videoCanvas.SetActive(isPlaying);
		playButton.image.sprite = videoPlayer.isPlaying ? pauseSprite : playSprite;
		// Lerp clamps its factor: 0 to 4 s after input gives 5 to 1, which clamps to full alpha,
		// 4.5 s gives 0.5, and 5 s gives 0.
		videoUIGroup.alpha = Mathf.Clamp(Mathf.Lerp(5.0f, 0.0f, (Time.time - lastInputTime)/5.0f), 0.0f, 1.0f); // UI Time out

		// Update Cameras
		if (cameras != null && cameras.Length > 0)
		{
			for (int i = 0; i < cameras.Length; i++)
			{
				// Tagged video cameras show only while playing and all others only in menu mode. A
				// mismatch marks a mode switch, so the render mode is reset before the camera's
				// enabled state changes.
				if (cameras[i].tag == "Video Camera")
				{
					if (cameras[i].enabled != isPlaying)
						UpdateRenderMode();
					cameras[i].enabled = isPlaying;
				}
				else
					cameras[i].enabled = ! isPlaying;
			}
		}
		// Update playback
		if (videoPlayer && videoPlayer.isPlaying && videoPlayer.canSetTime && timeLabel)
		{
			current = System.TimeSpan.FromSeconds(videoPlayer.time);
			// 3000 frames at 25 fps gives 120 s, so the label reads 00:45/02:00 at 45 s.
			duration = System.TimeSpan.FromSeconds(videoPlayer.frameCount / videoPlayer.frameRate);
			timeLabel.text = string.Format("{0:D2}:{1:D2}", current.Minutes, current.Seconds) +
				"/" + string.Format("{0:D2}:{1:D2}", duration.Minutes, duration.Seconds);
			// While the user drags, the slider is not overwritten.
			if (timeSlider && !isScrubbing)
			{
				timeSlider.value = (float)(current.TotalMilliseconds / duration.TotalMilliseconds);
			}
		}
	}

	void OnDestroy()
	{
		// The material is restored here because the render texture is destroyed next.
		renderMaterial.mainTexture = defaultTexture;
		if (rt)
			Destroy(rt);
		Debug.Log("Destroyed!");
	}
	void OnApplicationQuit()
	{
		renderMaterial.mainTexture = defaultTexture;
		Debug.Log("Application ending after " + Time.time + " seconds!");
	}
}
