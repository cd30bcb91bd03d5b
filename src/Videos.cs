/*
 * Serializable record of one video: ids, title, duration text, URLs and thumbnail.
 */
using UnityEngine;

[System.Serializable]
public struct Videos
{
	public int id;
	public int number;
	public string title;
	public string duration;
	public string hashedUrl;
	public string url;
	public string thumbnail;
}
