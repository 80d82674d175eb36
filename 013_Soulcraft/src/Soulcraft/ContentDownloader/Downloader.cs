namespace Soulcraft.ContentDownloader
{
using System;
using System.IO;
using System.Net;
using System.Threading;
using BralaVan;
using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using Delta.Rendering.Basics.Drawing;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Cameras;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Units.Enemies.CannonFodderEnemies;
using Delta.Utilities.Helpers;

/// <summary>
/// Downloads the Content from the given url to the target file.
/// </summary>
public class Downloader
{
	/// <summary>
	/// Size of the Data buffer to read/write
	/// </summary>
	private const int BufferSize = 1024;

	/// <summary>
	/// Status of the downloader.
	/// </summary>
	public DownloaderStates Status;

	/// <summary>
	/// Url to download from.
	/// </summary>
	private string url;

	/// <summary>
	/// Local FileStream which is open the whole time.
	/// </summary>
	private Stream outStream;

	/// <summary>
	/// Data Buffer for transfer the Data from Webserver to -OutStream.
	/// </summary>
	private byte[] dataBuffer;

	/// <summary>
	/// Request.
	/// </summary>
	private HttpWebRequest request;

	/// <summary>
	/// Response.
	/// </summary>
	private HttpWebResponse response;

	/// <summary>
	/// Stream from internet server.
	/// </summary>
	private Stream responseStream;

	/// <summary>
	/// Position in the file where to resume the download.
	/// </summary>
	private long resumePosition;

	/// <summary>
	/// Full length of download in bytes.
	/// </summary>
	private long fullDownloadSize;

	/// <summary>
	/// Gets or sets the download progress event..
	/// </summary>
	public DownloadProgressDelegate OnDownloadProgress
	{
		private get;
		set;
	}

	/// <summary>
	/// Gets the download finished event.
	/// </summary>
	public DownloadFinishedDelegate OnDownloadFinished
	{
		private get;
		set;
	}
	
	/// <summary>
	/// Gets the download failed event.
	/// </summary>
	public DownloadFailedDelegate OnDownloadFailed
	{
		private get;
		set;
	}

	private bool downloadRunning = false;
	private string tempFilePath;

	/// <summary>
	/// Inits a new instance of the <see cref="Downloader"/> class.
	/// </summary>
	/// <param name="url">URL</param>
	/// <param name="tempFilePath">Local temp storage path.</param>
	public Downloader(string url, string tempFilePath)
	{
		this.dataBuffer = new byte[Downloader.BufferSize];
	   
		this.request    = null;
		this.response   = null;
		this.responseStream = null;
		this.url = url;
		this.tempFilePath = tempFilePath;
		this.Status = DownloaderStates.Idle;
	}
	
	/// <summary>
	/// Makes an Asynchronious Request to the URL and tries to resume download if downloadSize and outStreamLength does not match.
	/// </summary>
	public void Download()
	{
		if (this.downloadRunning)
		{
			return;
		}
		
		this.downloadRunning = true;
		try
		{
			this.request  = (HttpWebRequest)WebRequest.Create(this.url);
				
			// The first request only learns the full remote size; the file is opened here so its
			// current length becomes the resume point.
			using (HttpWebResponse response = (HttpWebResponse)this.request.GetResponse())
			{   
		 		// OpenOrCreate keeps bytes from an earlier run so the download can resume instead
		 		// of starting over.
		 		this.outStream = FileHelper.Open(this.tempFilePath, FileMode.OpenOrCreate);
		 		this.outStream.Seek(0, SeekOrigin.End);
		
				this.fullDownloadSize = response.ContentLength;
			}

			this.request = (HttpWebRequest)(WebRequest.Create(this.url));
			this.resumePosition = this.outStream.Position;
			// The cast limits the resume offset to int, so files past about 2 GB cannot be resumed
			// correctly.
			this.request.AddRange((int)this.resumePosition);

			this.Status = DownloaderStates.WaitingForServerResponse;

			// BeginGetResponse runs on a background thread so a slow server does not block the
			// game loop that calls Download.
			ThreadStart start = () => 
			{
				this.request.BeginGetResponse(this.ResponseCallback, null);
			};
			Thread downloadThread = new Thread(start);
			downloadThread.IsBackground = true;
			downloadThread.Start();  
		}
		catch (WebException ex)
		{
			this.DownloadFailed("Message: " + ex.Message + " Status: " + ex.Status);
		}
		catch (Exception ex)
		{
			this.DownloadFailed("Source: " + ex.Source + " Message: " + ex.Message);
		}
	}
	
	/// <summary>
	/// Checks the response stream and transitions to data transfer if valid.
	/// </summary>
	/// <param name="asyncResult">Async result.</param>
	private void ResponseCallback(IAsyncResult asyncResult)
	{
		try
		{
			this.response = (HttpWebResponse)this.request.EndGetResponse(asyncResult);

			// Seek back in file if file is bigger remote file
			if (this.response.ContentLength + this.resumePosition > this.fullDownloadSize)
			{
		   		this.resumePosition = 0;
		   		this.outStream.Close();
		   		this.outStream = FileHelper.Open(this.tempFilePath, FileMode.Create);
			}
			    
			this.Status = DownloaderStates.TransferringData;
			this.responseStream = this.response.GetResponseStream();
			this.responseStream.BeginRead(this.dataBuffer, 0, Downloader.BufferSize, new AsyncCallback(this.ReadCallback), null);
		}
		// Seeking beyond File size is okay
		catch (WebException ex)
		{
			// 416 means the requested range starts at or past the end of the file, so the file is
			// already complete.
			if (ex.Response != null && (int)((HttpWebResponse)ex.Response).StatusCode == 416)
			{
				this.DownloadFinished();
			}
			else
			{
				this.DownloadFailed("Message: " + ex.Message + " Status: " + ex.Status);
			}
		}
		catch (Exception ex)
		{
			this.DownloadFailed("Message: " + ex.Message);
		}
	}
	
	/// <summary>
	/// Download failed.
	/// </summary>
	/// <param name="reason">Reason.</param>
	private void DownloadFailed(string reason)
	{
		Log.Warning(reason);
		this.SafeCloseResources();
		this.Status = DownloaderStates.Failed;
		if (this.OnDownloadFailed != null)
		{
			this.OnDownloadFailed(reason);
		}
	}

	/// <summary>
	/// Download finished.
	/// </summary>
	private void DownloadFinished()
	{
		this.SafeCloseResources();
		this.Status = DownloaderStates.Finished;
		if (this.OnDownloadFinished != null)
		{
		   	this.OnDownloadFinished();
	   	}
	}

	/// <summary>
	/// Close all resources properly.
	/// </summary>
	private void SafeCloseResources()
	{
		if (this.request != null)
		{
			this.request = null;
		}
		
		if (this.response != null)
		{
			this.response.Close();
		}
		
		if (this.responseStream != null)
		{
			this.responseStream.Close();
		}
		
		if (this.outStream != null)
		{
			this.outStream.Close();
		}
	}

	/// <summary>
	/// Reads in the transfered data.
	/// </summary>
	/// <param name="asyncResult">Async result.</param>
	private void ReadCallback(IAsyncResult asyncResult)
	{
		try
		{
			int bytesRead = this.responseStream.EndRead(asyncResult);

			if (bytesRead > 0)
			{
				this.outStream.Write(this.dataBuffer, 0, bytesRead);
				
				if (this.OnDownloadProgress != null)
				{
		   			// The total is the ranged response length plus the resume offset, e.g. 400
		   			// bytes already on disk plus 600 remaining reports 1000.
		   			this.OnDownloadProgress(this.outStream.Position, this.response.ContentLength + this.resumePosition);
	   			}
				
				this.responseStream.BeginRead(this.dataBuffer, 0, Downloader.BufferSize, new AsyncCallback(this.ReadCallback), null);
			}
			else
			{
				// A read of zero bytes marks the end of the stream; this path sets no Finished
				// status, unlike DownloadFinished.
				this.SafeCloseResources();
		   		
				// Download finished.
				if (this.OnDownloadFinished != null)
				{
			   		this.OnDownloadFinished.Invoke();
		   		}
			}
		}
		catch (WebException ex)
		{
			this.DownloadFailed("Message: " + ex.Message + " Status: " + ex.Status);
		}
		catch (Exception ex)
		{
			this.DownloadFailed("Message: " + ex.Message);
		}
	}
	
	/// <summary>
	/// Tests and examples for the downloader.
	/// </summary>
	public static class Tests
	{
		/// <summary>
		/// Downloads test.
		/// </summary>
		public static void DownloadTest()
		{
			Screen.BackgroundColor = Color.Black;
			LookAtCamera camera = new LookAtCamera(new Vector(-5.0f, -5.0f, 5.0f), Vector.Zero);

			Downloader loader = new Downloader("http://downloads.example/content/SoulcraftContentSmall.zip", "content.zip");
			bool downloadFinished = false;

			long bytesDownloaded = 0;
			long bytesTotal = 0;		
			loader.OnDownloadFinished += delegate
			{
				downloadFinished = true;
			};
			
			loader.OnDownloadProgress += delegate (long downloaded, long total)
			{
				bytesDownloaded = downloaded;
				bytesTotal = total;
			};

			HellHound testEnemy = new HellHound();
			
			testEnemy.LoadDefaultValues(true);
			testEnemy.LoadResources();

			testEnemy.Model.BlendAnimation("Idle", true);
			
			Application.Start(delegate
			{
				Grid.Draw();
				testEnemy.Tick();
				testEnemy.Render();

				if (Input.Keyboard.GetState(KeyboardButton.Space) == InputState.Pressed)
				{
					loader.Download();
				}
				
				if (downloadFinished)
				{
					Font.Default.Write(new Point(0.5f, 0.5f), "DownloadFinished!!!");
				}
				
				Font.Default.Write(new Point(0.5f, 0.40f), "Downloaded Bytes: " + bytesDownloaded);
				Font.Default.Write(new Point(0.5f, 0.43f), "Total Bytes     : " + bytesTotal);
			});
		}
	}
	
	/// <summary>
	/// Delegate handling Download progress.
	/// </summary>
	/// <param name="bytesDownloaded">Bytes downloaded.</param>
	/// <param name="bytesTotal">Bytes total.</param>
	public delegate void DownloadProgressDelegate(long bytesDownloaded, long bytesTotal);

	/// <summary>
	/// Delegate handling download finished event.
	/// </summary>
	public delegate void DownloadFinishedDelegate();

	/// <summary>
	/// Delegate handling Download failed event.
	/// </summary>
	/// <param name="reason">Reason the download failed</param>
	public delegate void DownloadFailedDelegate(string reason);
}
}
