/*
 * Serializable lesson tree: chapters hold sections, and each section holds Videos records.
 */
using UnityEngine;

[System.Serializable]
public struct Chapters
{
	public string name;
	public Sections[] sections;
}

[System.Serializable]
public struct Sections
{
	public string name;
	public Videos[] videos;
}
