/*
 * Shared string constants: the cover-art file names at two sizes, key names for playback options
 * such as lesson, publisher, template, platform and simulation mode, and a license key name.
 */
using UnityEngine;

public static class ConstantStrings
{
	public const string CoverFileName = "CoverArt.jpg";
	public const string Cover1024FileName = "CoverArt_1024.jpg";

	// Playback options
	public const string lessonKey = "TargetLesson";

	public const string publisherKey = "TargetAppPublisher";
	public const string publisherURL = "TargetURL";
	public const string templateKey = "TargetTemplate";
	public const string platformKey = "TargetPlatformIndex";
	public const string simulationKey = "UserSimulationMode";

	// License Keys
	public const string PlayStoreLicenseKey = "PlayKey";
}
