/*
 * Serializable struct holding three strings and an array of Chapters.
 */
using UnityEngine;

[System.Serializable]
public struct SourceStructure
{
	public string number;
	public string title;
	public string safetitle;
	public Chapters[] chapters;
}
