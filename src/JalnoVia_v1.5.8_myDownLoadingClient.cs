/*
 * Downloads one file over HTTP into a temp file under the streaming assets folder, resuming a
 * partial copy where it can. Each constructor derives the local path from the URL and records
 * whether that file exists and when it was created. Remote size and last-modified time come either
 * from the caller or from a HEAD request started as a coroutine. Download waits for those details,
 * then uses a static flag so that one instance downloads at a time. It keeps a matching up-to-date
 * local file, deletes one that is larger or outdated, and otherwise requests the remaining byte
 * range, writing one chunk per frame.
 */
using System;
using System.IO;
using System.Net;
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class FinalDownloadingClient
{
	/// <summary>
	/// Static, so every instance shares it; Download polls it once a second and clears it before
	/// each yield break and in its finally block.
	/// </summary>
	private static bool isDownloadRunning = false; // to block at a moment 1 file can become active
	
	private string  localFile; 
	private string  remoteFile; 
	
	private DateTime    remoteLastModified; 
	private DateTime    localLastModified;

  	private long remoteFileSize = 0;

    /// <summary>
    /// Set from the BeginGetResponse callback, which runs off the main thread, and polled each
    /// frame by Download; it is reset to null after the transfer.
    /// </summary>
    public HttpWebResponse asyncResponse = null;
    bool hasError = false; 
    bool remoteInfoAvailable = false;
    bool localFileAvailable = false;
    
	public FinalDownloadingClient(string _remoteFile, DateTime _RemoteLastModified, long remoteSize)
	{
		remoteFile       = _remoteFile;
		   
		GetLocalFileDetails();
		
		remoteLastModified 	= _RemoteLastModified;
		
		remoteFileSize      = remoteSize;  
		
		remoteInfoAvailable = true;
	}

	/// <summary>
	/// Same as the first constructor, but the timestamp text is parsed with DateTime.Parse, which
	/// throws FormatException on text it cannot read.
	/// </summary>
	public FinalDownloadingClient(string _remoteFile, string _RemoteLastModified, long remoteSize)
	{
		remoteFile       = _remoteFile;
		   
		GetLocalFileDetails();
		
		remoteLastModified = System.DateTime.Parse(_RemoteLastModified); 
		
		remoteFileSize     = remoteSize;  
		
		remoteInfoAvailable = true;
	}
		    
	/// <summary>
	/// Only the URL is known here: size and last-modified come from the HEAD coroutine, which sets
	/// remoteInfoAvailable on success and failure alike.
	/// </summary>
	public FinalDownloadingClient(string _remoteFile)
	{
		remoteFile       = _remoteFile; 
		   
		GetLocalFileDetails();
		
		CoroutineStarter.Instance.StartCoroutine( GetRemoteFileDetails() );
	}

    public IEnumerator Download()
    {
    	if(hasError) {
			yield break;
		}
    	
	
		while(remoteInfoAvailable==false) {
			yield return null;
		}
    	
    	while(isDownloadRunning==true) {
			yield return new WaitForSeconds(1f);	
		}
		
		isDownloadRunning = true;
				
		// Size 0 when no local file was found at construction, so the range request then starts at
		// the first byte.
		long localFileSize = localFileAvailable ?  new FileInfo(localFile).Length : 0;
		
		// Example: 500 local bytes, 500 remote bytes and a remote time not newer than the local
		// creation time means nothing is downloaded; IsOutdated is always true when no local file
		// was found.
		if(localFileSize==remoteFileSize && IsOutdated()==false) 
		{
			isDownloadRunning = false;
			yield break;		
		}
		
		// A local copy that is larger than the remote, or older, cannot be resumed, so it is
		// removed and the range restarts at 0; a smaller, up-to-date copy is kept and resumed.
		if(localFileSize>remoteFileSize || IsOutdated()==true) 
		{
			File.Delete(localFile);
			localFileAvailable = false;
			localFileSize = 0;	
		}
        
        int bufferSize = 1024 * 1000;
        
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(remoteFile);
		request.Timeout = 30000;
							
		// Requests only the bytes from localFileSize onward; for example, 300 of 1000 bytes
		// present gives a range starting at byte 300.
		request.AddRange(localFileSize);
        request.Method = "GET";
        
        // AsynchCallback sets either asyncResponse or hasError, and the loop below turns that into
        // a per-frame wait.
        request.BeginGetResponse( new AsyncCallback(AsynchCallback), request);
        
        while(asyncResponse==null && !hasError) {
        	yield return null;
        }
        
        if(hasError) {
			isDownloadRunning = false;
			yield break;
		}
        
        Stream inStream = asyncResponse.GetResponseStream();
        
		FileStream outStream = null;
		try
		{
			// Appends only when resuming and the server answered 206 Partial Content; a server
			// that ignores the range sends the whole file, so the file is rewritten from the
			// start.
			outStream = new FileStream(localFile, localFileSize>0 && asyncResponse.StatusCode==HttpStatusCode.PartialContent ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.ReadWrite);

			int count = 0;
			byte[] buff = new byte[bufferSize];
			while ((count = inStream.Read(buff, 0, bufferSize)) > 0) 
			{          
	            outStream.Write(buff, 0, count);
	          	outStream.Flush();
	            // Yields after each buffer of up to 1,024,000 bytes, so the transfer is spread
	            // over frames.
	            yield return null;
			}
			
			outStream.Flush();
		}
		finally
		{
			// Closes both streams, aborts the request and clears asyncResponse and the running
			// flag even when reading or writing throws.
			if(outStream != null)
				outStream.Close();
			inStream.Close();
			request.Abort();
			asyncResponse.Close();
			asyncResponse = null;
			isDownloadRunning = false;
		}

		localFileSize = File.Exists(localFile) ? new FileInfo(localFile).Length : 0;

		if(localFileSize!=remoteFileSize) 
		{
			localFileSize = File.Exists(localFile) ? new FileInfo(localFile).Length : 0;
			yield return null;
		}

		isDownloadRunning = false;
    }

  	private void AsynchCallback(IAsyncResult result)
	{
		if (result == null) 
		{
			Debug.LogError("Asynch result is null!");
		}
		
		// The outcome is only published through asyncResponse and hasError, which Download picks
		// up on its next frame.
		HttpWebRequest request = (HttpWebRequest)result.AsyncState;
		
		if (request == null) 
		{
			Debug.LogError("Could not cast to web request");
		}
		
		try
		{
			asyncResponse = request.EndGetResponse(result) as HttpWebResponse;
		}
		catch(WebException e)
		{
			// Error statuses such as 404 also arrive as a WebException, so such a reply ends the
			// download without writing anything.
			Debug.LogError(e);
			hasError = true;
		}

		if (asyncResponse == null) 
		{
			Debug.LogError("Asynch response is null!");
		}
	}

	#region Downloading Methods
    private bool IsOutdated()
    {
        if(localFileAvailable) {
        	// A remote timestamp newer than the local file's creation time means the local copy is
        	// stale.
        	return remoteLastModified  > localLastModified;
    	} 
    	else {
    		return true;
		}
    }


  	private void SetLocalFileDetails()
	{
	}

  	private void GetLocalFileDetails()
	{
		// Extract File Name out from remote Path
		string[] pathArr = remoteFile.Split(new char[]{'/'});
		
		// Takes the segment after the last '/' and drops any query string; for example,
		// a/b.bin?x=1 gives b.bin and the local name _tempb.bin under Temp.
		int size = pathArr.Length-1;
		
		pathArr[size] = pathArr[size].Split(new char[]{'?'})[0];
		
		localFile = Application.streamingAssetsPath + "/Temp/" + "_temp" + pathArr[size];
		if ( File.Exists(localFile) ) { 
			// Creation time, not last-write time, is used, so appending to a resumed file does not
			// change this value.
			localLastModified    = File.GetCreationTime(localFile);
			localFileAvailable   = true;
		}
		else {
			localFileAvailable   = false; 
		}
	}

  	private IEnumerator GetRemoteFileDetails()
	{
		HttpWebRequest    request    = (HttpWebRequest)WebRequest.Create(remoteFile);		
		request.Method               = "HEAD";
        HttpWebResponse response = null;		
        try
        {
            // GetResponse blocks until the HEAD reply arrives, and there is no yield before it, so
            // this runs in the coroutine's first step.
            response = (HttpWebResponse)request.GetResponse(); 
            
        }
        catch(Exception e)
        {
        	Debug.LogError(e);
        	hasError = true;
        }
        finally
        {
        	 if (response != null)
        	 {
        	 	remoteLastModified = response.LastModified;
        	 	// Download compares the local size against this value; ContentLength is -1 when
        	 	// the reply carries no length.
        	 	remoteFileSize     = response.ContentLength;
             	response.Close ();
        	 }
             request.Abort();
        }
        
         // Set even after a failure, so Download's wait loop ends.
         remoteInfoAvailable = true;
         yield return null;
	}
	#endregion 

    private void SaveLastModifiedFile()
    {
    }
}
