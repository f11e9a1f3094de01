/*
 * Keeps one persistent downloader that fetches a track index on startup and single track files on
 * request. The first instance reads a base address from a text file, then the list at that base.
 * On any error or HTML-looking reply, it falls back to TrackRepository's list and stays offline.
 * The list is handed to TrackRepository, and isListLoaded turns true only after that task
 * completes.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.IO;

[Serializable]
public class TrackDownloader : UnityEngine.MonoBehaviour
{
	[System.NonSerialized]
	private static TrackDownloader instance;

	public byte[] trackData;

	public bool isTrackLoaded = true;

	public bool isListLoaded = false;

	public bool errorLoading = false;

	public bool errorLoadingPS3 = false;

	private string serverURL = "http://tracks.example/Motorbike/Tracks/tracksurl.txt";

	private string trackPath;

	private UnityEngine.WWW track;

	private bool isOffline = false;

	private System.String[] trackList;

	public virtual  void  Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
		// Later copies also survive scene loads, but they neither replace the instance nor start a
		// download.
		if (instance == null)
		{
			instance = this;
			StartCoroutine_Auto(GetTracksOnline());
		}
	}

	public static  TrackDownloader GetInstance()
	{
		return instance;
	}

	private  IEnumerator  GetTracksOnline()
	{
		this.isListLoaded = false;
		this.errorLoading = false;
				
		Track tr = new Track();
	
		UnityEngine.WWW page = new UnityEngine.WWW(serverURL);
		yield return page;
		
		// A reply containing a closing tag is treated as an HTML error page rather than data.
		if (!String.IsNullOrEmpty(page.error) || page.text.Contains("</"))
		{
			this.trackList = TrackRepository.Instance.GetOnlineTrackList();
			
			if (this.trackList == null)
				this.trackList = new string[0];
			
			this.isOffline = true;
		}
		else{
			trackPath = page.text.Trim();
			
			page = new UnityEngine.WWW(trackPath + "tracks.txt");
			
			yield return page;
			
			
			if (!String.IsNullOrEmpty(page.error) || page.text.Contains("</"))
			{
				this.trackList = TrackRepository.Instance.GetOnlineTrackList();
				
				if (this.trackList == null)
					this.trackList = new string[0];
				
				this.isOffline = true;
			}
			else
			{
				this.trackList = Regex.Split(page.text, "\n");
				// The fresh list overwrites tracks.txt in the offline directory.
				File.Delete(tr.GetOfflineDirectoryPath() + "/tracks.txt");
				File.WriteAllText(tr.GetOfflineDirectoryPath() + "/tracks.txt", page.text);				
			}
		}
		
		TrackRepository.Instance.ProcessTrackList(trackList);
			
		while (!TrackRepository.Instance.IsTaskComplete)
			yield return null;
		
		this.trackList = null;
		isListLoaded = true;

	}
	public virtual  IEnumerator DownloadTrack(string trackName)
	{
		// Offline mode fails at once. Callers poll isTrackLoaded and errorLoading, and on an error
		// isTrackLoaded stays false.
		if(this.isOffline){
			this.errorLoading = true;
			yield break;
		}
		this.isTrackLoaded = false;
		this.errorLoading = false;
		track = new UnityEngine.WWW(this.trackPath + trackName.Replace(" ","%20") + ".trk");
		yield return track;
		if( !String.IsNullOrEmpty(track.error) || track.text.Contains("<head>") || track.text.Contains("<HEAD>") )
		{
			UnityEngine.Debug.Log("Error Loading the Track Online");
			this.errorLoading = true;
		}
		else
		{
			this.trackData = track.bytes;
			this.isTrackLoaded = true;
		}
	}

	
	public virtual void Main()
	{
	}
}
