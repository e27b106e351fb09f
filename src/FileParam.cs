/*
 * Holds one background file job's paths or table plus an error string that the worker thread
 * fills.
 */
using System;
using System.Collections;

[Serializable]
public class FileParam {
    public string filename;
    public string copyfilename;
    public Hashtable outhash;
    public string err;
	
	public FileParam(string _filename, Hashtable _outhash)
	{
 		filename = _filename;
		outhash = _outhash;
		// Empty means no error so far.
		err = string.Empty;
	}	

	public FileParam(string _filename, string _copyfilename)
	{
 		filename = _filename;
		copyfilename = _copyfilename;
		err = string.Empty;
	}	
}
