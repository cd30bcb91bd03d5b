/*
 * Drives the program's start through scripted console input and inspects what it prints. Tests
 * either call Load, which builds an App object in a new scene and steps frames directly, or Run,
 * which redirects the console and hands command lines to Program.Main. Folder writes temporary
 * streaming-assets folders with lesson JSON; other tests use the example folder in Sample. The
 * console, an environment variable and the engine's static state are shared, so tests must not
 * overlap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Tests
{
	/// <summary>
	/// Resolves four directories above the test binary's folder; Run and Load fall back to it when
	/// no folder is built.
	/// </summary>
	static readonly string Sample = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../example/StreamingAssets"));
	/// <summary>
	/// Two menu shapes for the root-level tests: one chapter with two sections of one video each,
	/// and one chapter with a single section of two videos.
	/// </summary>
	const string TwoSections = "[{\"name\":\"Only\",\"sections\":[{\"name\":\"S1\",\"videos\":[{\"number\":1,\"title\":\"V1\",\"duration\":\"60\"}]},{\"name\":\"S2\",\"videos\":[{\"number\":2,\"title\":\"V2\",\"duration\":\"60\"}]}]}]";
	const string OneSection = "[{\"name\":\"Only\",\"sections\":[{\"name\":\"S1\",\"videos\":[{\"number\":1,\"title\":\"V1\",\"duration\":\"60\"},{\"number\":2,\"title\":\"V2\",\"duration\":\"60\"}]}]}]";

	/// <summary>
	/// Hands Console.In one line per ReadLine straight from an enumerator, so an iterator's code
	/// between yields runs only when the program asks for its next command; null at the end signals
	/// no more input.
	/// </summary>
	class Lines : TextReader
	{
		IEnumerator<string> lines;
		public Lines(IEnumerable<string> lines) => this.lines = lines.GetEnumerator();
		public override string ReadLine() => lines.MoveNext() ? lines.Current : null;
	}

	// A streaming assets folder with a publisher file and one bundle a lesson.
	static string Folder(bool publisher, params string[] lessons)
	{
		// Each call makes a fresh temporary directory, so tests never see each other's files.
		var folder = Directory.CreateTempSubdirectory().FullName;
		if (publisher)
		{
			// Leaving this file out is what the missing-content tests rely on to trigger the error
			// menu.
			File.WriteAllText(folder + "/publisher", "https://example.com/publisher");
		}
		// The index names the bundle, file and title: two lessons give lesson.l0 and lesson.l1,
		// titled "Lesson 0" and "Lesson 1"; the chapters text is spliced into the JSON as it
		// stands.
		foreach (var (lesson, i) in lessons.Select((l, i) => (l, i)))
		{
			Directory.CreateDirectory(folder + "/lesson.l" + i);
			File.WriteAllText(folder + "/lesson.l" + i + "/l" + i + ".json", "{\"number\":\"9\",\"title\":\"Lesson " + i + "\",\"safetitle\":\"l" + i + "\",\"chapters\":" + lesson + "}");
		}
		return folder;
	}

	// Runs the start on a folder with the given command lines; what it printed, split at each show.
	static string[] Run(string folder, IEnumerable<string> lines)
	{
		var output = new StringWriter();
		Console.SetOut(output);
		// Splitting on newlines lets one argument, such as a Menu string, carry several commands.
		Console.SetIn(new Lines(lines.SelectMany(l => l.Split('\n'))));
		Program.Main(new[] { folder });
		// Each show's output starts with "Screen ", so element 0 is everything printed before the
		// first show and element n is the nth show plus whatever follows it.
		return output.ToString().Split("Screen ");
	}

	static string[] Run(params string[] lines) => Run(Sample, lines);

	/// <summary>
	/// Waits one second, opens Lessons, then clicks each name in order; Menu("Materials") gives
	/// "wait 1\nclick Lessons\nclick Materials".
	/// </summary>
	static string Menu(params string[] clicks) => string.Join("\n", new[] { "wait 1", "click Lessons" }.Concat(clicks.Select(c => "click " + c)));

	/// <summary>
	/// The error menu is attached inactive so tests can see the handler switch it on; 30 frames
	/// give the start and loading time to run before the app is returned.
	/// </summary>
	static AppManager Load(string folder, int selectionIndex = -1)
	{
		SceneManager.NewScene();
		Application.streamingAssetsPath = folder;
		var app = new GameObject("App", typeof(AppManager), typeof(AndroidExtensionHandler));
		app.GetComponent<AndroidExtensionHandler>().errorMenu = new GameObject("Error Menu");
		app.GetComponent<AndroidExtensionHandler>().errorMenu.SetActive(false);
		app.GetComponent<AppManager>().selectionIndex = selectionIndex;
		for (int i = 0; i < 30; i++)
		{
			SceneManager.Frame();
		}
		return app.GetComponent<AppManager>();
	}

	[Fact]
	public void LessonLoad_ReadsTheLessonAndItsTotalMinutes()
	{
		var app = Load(Sample);
		Assert.True(app.isReady);
		Assert.Equal("Watercolor Basics", app.Source.title);
		// The expected 8 shows the summed duration is kept as a whole number of minutes.
		Assert.Equal(2, app.Source.chapters.Length);
		// 90 + 150 + 75.5 + 60 + 84.5 seconds is 7.67 minutes.
		Assert.Equal(8f, app.totalPlaybackTime);
	}

	[Fact]
	public void LessonLoad_SeveralLessonsLoadTheOneSelectionIndexNames()
	{
		// With two lessons, selection index 1 picks the bundle lesson.l1, whose title is "Lesson
		// 1".
		Assert.Equal("Lesson 1", Load(Folder(true, OneSection, OneSection), 1).Source.title);
	}

	[Fact]
	public void ContentCheck_MissingPublisherShowsTheErrorMenu()
	{
		var app = Load(Folder(false, OneSection));
		Assert.True(app.GetComponent<AndroidExtensionHandler>().isMissing);
		Assert.True(app.GetComponent<AndroidExtensionHandler>().errorMenu.activeSelf);
		Assert.False(app.isReady);
	}

	[Fact]
	public void ContentCheck_RetryLooksForTheExpansionFileThenWaitsForContent()
	{
		var folder = Folder(false, OneSection);
		var storage = Directory.CreateTempSubdirectory().FullName;
		// The file writes happen mid-run: the expansion file appears only after the retry has been
		// waiting a second, and the publisher file two seconds later.
		IEnumerable<string> Steps()
		{
			yield return "wait 1";
			yield return "show";
			yield return "click Retry";
			yield return "wait 1";
			Directory.CreateDirectory(storage + "/Android/obb");
			File.WriteAllText(storage + "/Android/obb/main.1.app.obb", "");
			yield return "wait 2";
			File.WriteAllText(folder + "/publisher", "https://example.com/publisher");
			yield return "wait 2";
			yield return "show";
		}
		// Points the expansion-file search at the temporary storage; it is cleared afterwards so
		// later tests don't inherit it.
		Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", storage);
		var shows = Run(folder, Steps());
		Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", null);
		// Everything from the first show up to the second, including the retry's log lines, lands
		// in shows[1].
		Assert.Contains("Error Menu\n  Retry", shows[1]);
		Assert.Contains("licence server refused", shows[1]);
		Assert.Contains("[OBBLoader] Main OBB: " + storage + "/Android/obb/main.1.app.obb\n[OBBLoader] Couldn't find external assets! Waiting...", shows[1]);
		Assert.Contains("[AppManager] Ready!", shows[1]);
		Assert.Contains("Main Menu State True", shows[2]);
	}

	[Fact]
	public void Start_LoadsTheLesson()
	{
		Assert.Contains("[AppManager] Finished Loading lesson.watercolor", Run("wait 1")[0]);
	}

	[Fact]
	public void Start_ShowsTitleAndCover()
	{
		var show = Run("wait 1", "show")[1];
		Assert.Contains("Title \"7: \\nWatercolor Basics\"", show);
		Assert.Contains("Cover texture Texture CoverArt", show);
	}

	[Fact]
	public void Menus_ListTheChaptersOneRowBelowTheOther()
	{
		var show = Run(Menu(), "show")[1];
		// Consecutive chapter rows sit 50 units apart, starting at -10.
		Assert.Contains("Button(Clone) at (0.00, -10.00, 0.00)\n          Label \"Materials\"", show);
		Assert.Contains("Button(Clone) at (0.00, -60.00, 0.00)\n          Label \"Techniques\"", show);
	}

	[Fact]
	public void Menus_NavigateDownAndBackToTheMainMenu()
	{
		// Each Back climbs one level: from the video list to the sections, then to the chapters,
		// then out of the lesson menu.
		var shows = Run(Menu("Materials", "Brushes"), "show", "click Back", "show", "click Back", "show", "click Back", "show");
		Assert.Contains("\"Flat Brushes\"", shows[1]);
		Assert.Contains("\"Paper\"", shows[2]);
		Assert.Contains("\"Techniques\"", shows[3]);
		Assert.DoesNotContain("Lesson Menu", shows[4]);
		Assert.Contains("Main Menu State True", shows[4]);
	}

	[Fact]
	public void Menus_OneChapterOrOneSectionIsTheRoot()
	{
		// One chapter makes its sections the root, so two Backs leave the menu; one section makes
		// its videos the root, so one Back is enough.
		var sections = Run(Folder(true, TwoSections), new[] { Menu(), "show", "click S2", "show", "click Back", "click Back", "show" });
		Assert.Contains("\"S2\"", sections[1]);
		Assert.Contains("\"V2\"", sections[2]);
		Assert.Contains("Main Menu State True", sections[3]);
		var videos = Run(Folder(true, OneSection), new[] { Menu(), "show", "click Back", "show" });
		Assert.Contains("\"V2\"", videos[1]);
		Assert.Contains("Main Menu State True", videos[2]);
	}

	[Fact]
	public void Videos_PlayFromTheirButtonAndPlayAllFromTheFirst()
	{
		var shows = Run(Menu("Techniques", "Washes", "Graded Wash"), "show", "click Close", "wait 0.1", "click Play All", "show");
		Assert.Contains("Video 7_5.mp4 playing mute False", shows[1]);
		Assert.Contains("Video 7_1.mp4 playing mute False", shows[2]);
	}

	[Fact]
	public void Player_PausesSkipsClosesAndFades()
	{
		// Play toggles pause, Next advances, three Previous clicks from the third video stop at
		// the first, and the six-second wait outlasts the fade delay.
		var shows = Run(Menu("Materials", "Brushes", "Flat Brushes"), "wait 1", "show", "click Play", "show", "click Play", "click Next", "show",
			"click Previous", "click Previous", "click Previous", "click Play", "wait 6", "show", "click Close", "show");
		Assert.Contains("1280x720 sleepTimeout -1\nMain Camera enabled False", shows[1]);
		Assert.Contains("Video Camera enabled True", shows[1]);
		Assert.Contains("Time \"00:01/00:03\"\n  Slider value 0.34", shows[1]);
		Assert.Contains("7_2.mp4 paused", shows[2]);
		Assert.Contains("7_3.mp4 playing", shows[3]);
		// Previous stops at the first video; the UI fades out 5 s after the last input.
		Assert.Contains("7_1.mp4 paused", shows[4]);
		Assert.Contains("Video Canvas alpha 0.00", shows[4]);
		// Opening the player sets the sleep timeout to -1, Unity's NeverSleep; closing it restores
		// -2, SystemSetting.
		Assert.Contains("1280x720 sleepTimeout -2\nMain Camera enabled True", shows[5]);
		Assert.Contains("Video 7_1.mp4 playing mute True", shows[5]);
		Assert.Contains("Menu Canvas", shows[5]);
	}

	[Fact]
	public void Player_ScrubSetsTheTime()
	{
		// Scrubbing to half of a six-second video puts the time at 00:03.
		var show = Run(Menu("Techniques", "Washes", "Graded Wash"), "wait 0.5", "scrub 0.5", "show")[1];
		Assert.Contains("Time \"00:03/00:06\"", show);
	}

	[Fact]
	public void Player_EndPlaysTheNextVideoAndStopsAtTheLast()
	{
		// The first video's end starts the next one; Next on the last video and the end of the
		// last video both leave it paused.
		var shows = Run(Menu("Techniques", "Washes", "Flat Wash"), "wait 5.5", "show", "click Next", "wait 6.5", "show");
		Assert.Contains("7_5.mp4 playing", shows[1]);
		// Neither Next nor the end of the last video goes past it.
		Assert.Contains("7_5.mp4 paused", shows[2]);
		Assert.DoesNotContain("[VP] Error", shows[2]);
	}

	[Fact]
	public void Website_OpensThePublisherAddress()
	{
		// Uses the publisher file in the example folder.
		Assert.Contains("[Application] OpenURL: https://example.com/publisher", Run("wait 1", "click Website")[0]);
	}

	[Fact]
	public void Quit_EndsTheLoop()
	{
		var shows = Run("wait 1", "click Quit", "show");
		// A single element means no show ran after Quit, so the loop stopped reading commands.
		Assert.Single(shows);
		Assert.Contains("Destroyed!", shows[0]);
	}

	[Fact]
	public void Camera_FieldOfViewFollowsTheAspect()
	{
		var shows = Run("wait 0.1", "show", "screen 1000 1000", "wait 0.1", "show");
		// The default screen and a 1000x1000 square give different fields of view.
		Assert.Contains("Main Camera enabled True fieldOfView 20.01", shows[1]);
		Assert.Contains("Main Camera enabled True fieldOfView 30.49", shows[2]);
	}

	[Fact]
	public void Camera_TouchDragTurnsIt()
	{
		var show = Run("wait 0.1", "touch began 100 100", "touch moved 110 100", "wait 0.5", "show")[1];
		// After the drag the camera must no longer have the identity rotation.
		Assert.DoesNotContain("fieldOfView 20.01 rotation (0.000, 0.000, 0.000, 1.000)", show);
	}

	[Fact]
	public void Logo_StaysAtItsViewportPoint()
	{
		var shows = Run("wait 0.1", "show", "screen 720 720", "wait 0.1", "show");
		// The logo's world position changes with the screen shape so that it keeps the same
		// viewport point.
		Assert.Contains("Logo position (2.51, 1.41, 10.00)", shows[1]);
		Assert.Contains("Logo position (2.18, 2.18, 10.00)", shows[2]);
	}
}
