/*
 * Names the three levels of the lesson hierarchy: chapters, sections and videos.
 */
using UnityEngine;

public enum LessonMenuTypeEnum
{
	Chapters,
	Sections,
	Videos
}
