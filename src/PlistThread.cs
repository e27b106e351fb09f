/*
 * Runs a plist load, a plist save or a file copy on its own thread, chosen by a command string,
 * and reports failures by writing text into the shared FileParam's err field. Callers poll
 * GetAlive until it returns false, then read err; DoAbort stops a running job.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml.Serialization;

[Serializable]
public class PlistThread {
	public Thread myThread;
	public FileParam myfp;
	public string mycmd;
	
	public PlistThread(FileParam fp, string cmd)
	{
		myfp = fp;
		mycmd = cmd;

		try {
			ThreadStart ts = null;
			
			// An unknown command leaves ts null, so no thread starts and GetAlive returns false at
			// once.
			switch (cmd)
			{
			case "load":
				ts = new ThreadStart(this.LoadThread);
				break;
			case "save":
				ts = new ThreadStart(this.SaveThread);
				break;
			case "copy":
				ts = new ThreadStart(this.CopyThread);
				break;
			}
			
			if (ts != null)
			{
				myThread = new Thread(ts);
				myThread.Start();
			}
		}
		catch (Exception e)
		{
			myfp.err = "Error during start " + cmd + " thread " + e.Message;
		}
	}
	
	public void LoadThread()
	{
		try {
			// err takes whatever message the loader returns.
			myfp.err = PListSerializer.LoadPlistFromFile(myfp.filename, myfp.outhash);
		}
		catch (Exception e)
		{
			myfp.err = "Error during execute " + mycmd + " thread " + e.Message;
		}
	}
	
	public void SaveThread()
	{
		try {
			myfp.err = PListSerializer.SavePlistToFile(myfp.filename, myfp.outhash);
		}
		catch (Exception e)
		{
			myfp.err = "Error during execute " + mycmd + " thread " + e.Message;
		}
	}

	public void CopyThread()
	{
		try {
			// Overwrite is true, so an existing target file is replaced.
			System.IO.File.Copy(myfp.filename, myfp.copyfilename, true);
		}
		catch (Exception e)
		{
			myfp.err = "Error during execute " + mycmd + " thread " + e.Message;
		}
	}
	
	public bool GetAlive()
	{
		// False when no thread was started.
		bool res = false;
		try{
			if (myThread != null)
				res = myThread.IsAlive;
		}
		catch (Exception e)
		{
			myfp.err = "Error during check alive " + mycmd + " thread " + e.Message;
		}
		
		return res;
	}
	
	public void DoAbort()
	{
		try{
			if (myThread != null)
				if (myThread.IsAlive)
					myThread.Abort();
		}
		catch (Exception e)
		{
			myfp.err = "Error during do abort " + mycmd + " thread " + e.Message;
		}
	}
}
