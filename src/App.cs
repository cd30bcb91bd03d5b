/*
 * Serializable record holding an app's name, safename, genre and grouping.
 */
using UnityEngine;

[System.Serializable]
public struct App
{
	public string name;
	public string safename;
	public string genre;
	public string grouping;
}
