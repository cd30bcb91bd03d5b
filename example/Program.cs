// The start: does the Unity player's part for src/ (the scene, the frame loop, the screen and the user's input from stdin).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Program
{
	/// <summary>
	/// Set by BuildScene and read by the scrub command, which needs its timeSlider and its
	/// scrubbing methods.
	/// </summary>
	static VideoSequence video;

	/// <summary>
	/// Builds the scene, then reads one command per line from stdin. No frame runs until a command
	/// such as wait, click, touch or scrub runs one, so Awake and Start are first sent then.
	/// </summary>
	public static void Main(string[] args)
	{
		SceneManager.NewScene();
		// The first argument, or the default folder, is made absolute against the working
		// directory.
		Application.streamingAssetsPath = Path.GetFullPath(args.Length > 0 ? args[0] : "example/StreamingAssets");
		Screen.width = 1280;
		Screen.height = 720;
		BuildScene();
		string line;
		// Ends at the end of input, on a line that is exactly quit, or when the scene has quit,
		// for instance through Application.Quit during a frame.
		while (!SceneManager.quit && (line = Console.ReadLine()) != null && line != "quit")
		{
			try
			{
				// Runs of spaces collapse. An empty line gives no words and is reported as an
				// unknown command.
				Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			}
			catch (Exception e)
			{
				// A missing argument or a number that fails to parse ends only that command, and
				// the loop reads on.
				Console.WriteLine("[Example] " + line + ": " + e.Message);
			}
		}
		// Skipped when the scene quit by itself, so OnApplicationQuit and OnDestroy are sent once.
		if (!SceneManager.quit)
		{
			SceneManager.Quit();
		}
	}

	static void Command(string[] words)
	{
		switch (words.FirstOrDefault())
		{
			case "wait":
				// Seconds become frames of Time.deltaTime, rounded: wait 2 is 2 / (1/30) = 60
				// frames and wait 0.5 is 15. A zero or negative time runs none, and a quit during
				// the wait stops it.
				for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Time.deltaTime); i > 0 && !SceneManager.quit; i--)
				{
					SceneManager.Frame();
				}
				break;
			case "click":
				// The label is the rest of the line joined again with single spaces, so it can
				// match names that contain spaces.
				var label = string.Join(" ", words.Skip(1));
				// Takes the first shown button whose first Text, on the button or below it, equals
				// the label. With no Text, or a Text whose text is null, the object's name is
				// compared instead. Only objects active in the hierarchy are searched.
				var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => Shown(b.gameObject) && (b.GetComponentInChildren<Text>()?.text ?? b.gameObject.name) == label);
				if (button == null)
				{
					Console.WriteLine("[Example] No button shown: " + label);
					return;
				}
				// Set before the listeners run, so both they and the following frame see a press;
				// Frame clears them afterwards.
				Input.anyKey = Input.mouseButtonDown = true;
				button.onClick.Invoke();
				Frame();
				break;
			case "touch":
				// The phase name is matched case-insensitively: touch began 640 360 makes one
				// Began touch at (640, 360) that lasts one frame.
				Input.touches = new[] { new Touch { phase = Enum.Parse<TouchPhase>(words[1], true), position = new Vector2(Number(words[2]), Number(words[3])) } };
				Frame();
				break;
			case "scrub":
				// Plays a whole drag in one command: begin, move the slider to the value, update,
				// end, then one frame with the button held.
				if (!Shown(video.timeSlider.gameObject))
				{
					Console.WriteLine("[Example] No slider shown");
					return;
				}
				Input.anyKey = Input.mouseButtonDown = true;
				video._BeginScrubbing();
				video.timeSlider.value = Number(words[1]);
				video._UpdateScrubbing();
				video._EndScrubbing();
				Frame();
				break;
			case "screen":
				// Changes the size without running a frame.
				Screen.width = int.Parse(words[1]);
				Screen.height = int.Parse(words[2]);
				break;
			case "show":
				// Prints the screen, then each root object's tree. Show leaves out hidden objects
				// together with everything under them.
				Console.WriteLine("Screen " + Screen.width + "x" + Screen.height + " sleepTimeout " + Screen.sleepTimeout);
				foreach (var go in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
				{
					Show(go, "");
				}
				break;
			default:
				Console.WriteLine("[Example] Unknown command: " + string.Join(" ", words));
				break;
		}
	}

	/// <summary>
	/// Invariant culture, so 0.5 parses the same whatever the machine's locale.
	/// </summary>
	static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);
	/// <summary>
	/// Two decimals with a point: 0.5 gives 0.50.
	/// </summary>
	static string F2(float value) => value.ToString("F2", CultureInfo.InvariantCulture);
	/// <summary>
	/// Adds a leading space and quotes, with newlines written as \n so that an object stays on one
	/// line. Null text gives two empty quotes.
	/// </summary>
	static string Quote(string text) => " \"" + text?.Replace("\n", "\\n") + "\"";

	// One frame with the input of the command, then the input is released.
	static void Frame()
	{
		SceneManager.Frame();
		Input.touches = new Touch[0];
		Input.anyKey = Input.mouseButtonDown = false;
	}

	// Shown while it and its parents are active and none of their Animators has "State" false.
	static bool Shown(GameObject go)
	{
		// An Animator whose State was never set counts as false, so its object stays hidden until
		// something sets it true. The check climbs to the root.
		var animator = go.GetComponent<Animator>();
		return go.activeSelf && (animator == null || animator.GetBool("State")) && (go.transform.parent == null || Shown(go.transform.parent.gameObject));
	}

	/// <summary>
	/// Prints depth first, with two more spaces per level. A hidden object is skipped along with
	/// all its children.
	/// </summary>
	static void Show(Transform t, string indent)
	{
		var go = t.gameObject;
		if (!Shown(go))
		{
			return;
		}
		var line = indent + go.name;
		foreach (var c in go.GetComponents<Component>())
		{
			// Each component adds a fragment, in component order; types not listed add nothing.
			// The renderer is read through sharedMaterial because the material getter would give
			// the renderer its own copy.
			line += c switch
			{
				Text text => Quote(text.text),
				TextMesh mesh => Quote(mesh.text),
				Animator animator => " State " + animator.GetBool("State"),
				MeshRenderer renderer => " texture " + renderer.sharedMaterial?.mainTexture?.GetType().Name + " " + renderer.sharedMaterial?.mainTexture?.name,
				VideoPlayer player => " " + Path.GetFileName(player.url) + (player.isPlaying ? " playing" : " paused") + " mute " + player.GetTargetAudioSource(0)?.mute,
				Slider slider => " value " + F2(slider.value),
				CanvasGroup group => " alpha " + F2(group.alpha),
				Camera camera => " enabled " + camera.enabled + " fieldOfView " + F2(camera.fieldOfView) + " rotation " + t.rotation,
				Anchor3D => " position " + t.position,
				Button => " at " + t.localPosition,
				_ => "",
			};
		}
		Console.WriteLine(line);
		// Enumerating a Transform yields its children.
		foreach (Transform child in t)
		{
			Show(child, indent + "  ");
		}
	}

	/// <summary>
	/// SetParent with worldPositionStays false keeps the new object's zero local position under the
	/// parent. A null parent leaves it a root.
	/// </summary>
	static GameObject Make(string name, GameObject parent, params Type[] types)
	{
		var go = new GameObject(name, types);
		go.transform.SetParent(parent?.transform, false);
		return go;
	}

	/// <summary>
	/// With no onClick nothing is registered, and the button starts with no listeners.
	/// </summary>
	static Button MakeButton(string name, GameObject parent, Action onClick = null)
	{
		var button = Make(name, parent, typeof(RectTransform), typeof(Button), typeof(Image)).GetComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}

	// The scene, as Unity's scene file would set it up: objects, components, fields and the buttons' wiring.
	static void BuildScene()
	{
		// This camera is also the logo's target below.
		var mainCamera = Make("Main Camera", null, typeof(Camera), typeof(CameraAspectAdjustment), typeof(CameraInputOrientation));
		Make("Video Camera", null, typeof(Camera)).tag = "Video Camera";
		Make("EventSystem", null, typeof(EventSystem));

		var app = Make("App", null, typeof(AppManager), typeof(AndroidExtensionHandler));
		var handler = app.GetComponent<AndroidExtensionHandler>();
		// Starts inactive. Its Retry button restarts the request and then hides the menu again.
		handler.errorMenu = Make("Error Menu", null);
		handler.errorMenu.SetActive(false);
		MakeButton("Retry", handler.errorMenu, () => { handler.StartRequest(); handler.errorMenu.SetActive(false); });

		// VideoPlayer, AudioSource and VideoSequence share one object. The component is kept in
		// the static field for the scrub command.
		video = Make("Video", null, typeof(VideoPlayer), typeof(AudioSource), typeof(VideoSequence)).GetComponent<VideoSequence>();
		var framework = Make("Framework", null, typeof(FrameworkManager)).GetComponent<FrameworkManager>();
		framework.TitleText = Make("Title", framework.gameObject, typeof(TextMesh)).GetComponent<TextMesh>();
		framework.CoverArt = Make("Cover", framework.gameObject, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		// A named material with no texture, so show prints an empty texture entry for Cover until
		// a texture is set.
		framework.CoverArt.sharedMaterial = new Material { name = "Cover" };
		framework.videoSequencePlayer = video;
		var logo = Make("Logo", null, typeof(LogoController), typeof(Anchor3D)).GetComponent<Anchor3D>();
		logo.target = mainCamera.GetComponent<Camera>();
		logo.anchoredPosition = new Vector3(0.9f, 0.9f, 10f);

		// The Background renderer shares this same Material object, so a texture set on
		// video.renderMaterial is what show prints for Background.
		video.renderMaterial = new Material { name = "Video", mainTexture = new Texture { name = "Background" } };
		Make("Background", null, typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = video.renderMaterial;

		var menuCanvas = Make("Menu Canvas", null);
		// The main menu is the default one. The lesson menu's controller links back to it and to
		// the lesson menu's own handler.
		var mainMenu = Make("Main Menu", menuCanvas, typeof(Animator), typeof(MenuEventHandler)).GetComponent<MenuEventHandler>();
		mainMenu.isDefaultMenu = true;
		var lessonMenu = Make("Lesson Menu", menuCanvas, typeof(Animator), typeof(MenuController), typeof(MenuGenerator), typeof(MenuEventHandler));
		var controller = lessonMenu.GetComponent<MenuController>();
		controller.mainMenu = mainMenu;
		controller.thisMenu = lessonMenu.GetComponent<MenuEventHandler>();
		// Switches menus by disabling the main menu's handler and enabling the lesson menu's.
		MakeButton("Lessons", mainMenu.gameObject, () => { mainMenu._DisableMenu(); controller.thisMenu._EnableMenu(); });
		MakeButton("Play All", mainMenu.gameObject, video.PlayAllFromStart);
		MakeButton("Website", mainMenu.gameObject, framework.OpenWebsiteInBrowser);
		MakeButton("Quit", mainMenu.gameObject, framework.QuitApplication);
		MakeButton("Back", lessonMenu, controller.EVENT_BackButton);

		// Template for the lesson list: a content area and a button prototype with a Label text.
		var prototype = Make("Menu Prototype", menuCanvas, typeof(RectTransform), typeof(Animator), typeof(LessonResourceList));
		var list = prototype.GetComponent<LessonResourceList>();
		list.contentTransform = (RectTransform)Make("Content", prototype, typeof(RectTransform)).transform;
		list.buttonPrototype = MakeButton("Button", prototype).gameObject;
		var buttonRect = (RectTransform)list.buttonPrototype.transform;
		// anchoredPosition and localPosition are separate fields here, so both are given; show
		// prints localPosition.
		buttonRect.rect = new Rect(0f, 0f, 160f, 40f);
		buttonRect.anchoredPosition = new Vector2(0f, -10f);
		buttonRect.localPosition = new Vector3(0f, -10f, 0f);
		// Once its text is set, the Label's Text is what click compares the label with.
		Make("Label", list.buttonPrototype, typeof(RectTransform), typeof(Text));
		lessonMenu.GetComponent<MenuGenerator>().menuPrototype = prototype;

		// Its CanvasGroup is the video UI group whose alpha show prints.
		var videoCanvas = Make("Video Canvas", null, typeof(CanvasGroup));
		video.videoCanvas = videoCanvas;
		video.videoUIGroup = videoCanvas.GetComponent<CanvasGroup>();
		video.menuCanvas = menuCanvas;
		video.closeButton = MakeButton("Close", videoCanvas);
		video.playButton = MakeButton("Play", videoCanvas);
		video.previousButton = MakeButton("Previous", videoCanvas);
		video.nextButton = MakeButton("Next", videoCanvas);
		video.timeLabel = Make("Time", videoCanvas, typeof(Text)).GetComponent<Text>();
		video.timeSlider = Make("Slider", videoCanvas, typeof(Slider)).GetComponent<Slider>();
		// These sprites carry only a name.
		video.playSprite = new Sprite { name = "Play" };
		video.pauseSprite = new Sprite { name = "Pause" };
	}
}
