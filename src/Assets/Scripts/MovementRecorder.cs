/*
 * Records the object's x and y position and z rotation once per physics step, at normal time
 * scale, as pipe-separated text rows; animation names are appended to the newest row. Finish
 * writes the finish time, then every row, to a text file. In saveGhost mode the file goes to
 * persistent data, and a slower run is not saved.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

[System.Serializable]
public class MovementRecorder : MonoBehaviour
{
	public bool saveGhost = true;
	public string path = "/Users/someuser/Desktop/";
	private StreamWriter sw;
	private List<string> recording;
	private Transform trans;
	private bool stopRecording;
	private string fixedPath;
	private float previousBestTime;
	private int lastAnimFrame;
	private string lastAnimation;
	public void Awake ()
	{
		// Outside the editor, recordings always use persistent data and the best-time check.
		if (!Application.isEditor)	
			saveGhost = true;
		//get the previous record time if there's previous records
		previousBestTime = PlayerPrefs.GetFloat(Application.loadedLevelName + "BestTime");
		recording = new List<string>();
	}
	public void Start ()
	{

		if (saveGhost)
			fixedPath = Application.persistentDataPath + "/" + Application.loadedLevelName + ".txt";	
		else {
			int ghostNumber = 0;
			fixedPath = path + "/" + Application.loadedLevelName + "("+ghostNumber+")" + ".txt";
			// Raises the number until the name is free, e.g. Level(1).txt when Level(0).txt
			// exists.
			while (File.Exists (fixedPath)) {
				ghostNumber++;
				fixedPath = path + "/" + Application.loadedLevelName + "("+ghostNumber+")" + ".txt";
			}
		}
		trans = transform;
	}
	public void FixedUpdate ()
	{
		// Skips paused or slowed steps, so each row stands for one normal-speed step.
		if (Time.timeScale != 1)
			return;
		if (stopRecording)
			return;
		string toSave;
		toSave = trans.position.x.ToString("f2") + "|" + trans.position.y.ToString("f2") + "|" + trans.rotation.eulerAngles.z.ToString("f2") ;
		recording.Add(toSave);
	}
	public void AddAnimation (string s)
	{
		// Adds at most one animation per frame, and only when it changes.
		if (lastAnimFrame == Time.frameCount)
			return;
		if (lastAnimation == s)
			return;
		if (recording == null)
			return;
		if (recording.Count < 1)
			return;
		// e.g. "1.00|2.00|90.00" becomes "1.00|2.00|90.00|Run".
		recording[recording.Count-1] = recording[recording.Count-1] + "|" + s;
		lastAnimFrame = Time.frameCount;
		lastAnimation = s;
		
	}
	
	public IEnumerator Finish ()
	{
		float finishTime = Time.timeSinceLevelLoad;
		if (saveGhost) {
			//if there's a previous record and it's better than the current finish time, we stop without saving; otherwise we save the new time
			if (previousBestTime > 0 && previousBestTime < finishTime)
			{
				stopRecording = true;
				yield break;
			}
			PlayerPrefs.SetFloat(Application.loadedLevelName + "BestTime", finishTime);
		}
		// Rows keep being recorded during this one-second wait.
		yield return new WaitForSeconds (1f);
		
			stopRecording = true;
			sw = File.CreateText (fixedPath);
			sw.WriteLine(finishTime.ToString("f2"));
			for (int i =0; i <recording.Count; i++) {
				// The last row is written without a trailing line break.
				if (i < recording.Count - 1)
					sw.WriteLine (recording [i]);
				else
					sw.Write (recording [i]);
			}
			sw.Close ();

	}
	
	public void OnDisable ()
	{
		if (sw != null)
			sw.Close ();
	}
}
