/*
 * Loads comma- or semicolon-delimited text into field arrays, from a Unity resource or from a file
 * path. Both loaders clear, refill and return the same CSV_DATA_INFO list, so each call also
 * changes rows returned by earlier calls.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class CSVParser
{
	TextAsset csvData;

	List<string[]> CSV_DATA_INFO = new List<string[]> ();

	char[] delimiters = new char[] { ',',';' } ;
	char[] delimiterSet = new char[]{'\n', '\t', '\r' };

	public CSVParser()
	{
	}

	public List<string[]> LoadResourcesCSVData(string url){
		csvData = Resources.Load (url) as TextAsset;
		string str = csvData.text;
		// A tab also ends a row and blank lines vanish. Empty fields are dropped too, so "a,,b"
		// yields two fields.
		string[] tempStr = str.Split (delimiterSet, System.StringSplitOptions.RemoveEmptyEntries);
		CSV_DATA_INFO.Clear ();
		foreach (string d in tempStr) {
			if (d != null) {
				string[] eachBit = d.Split (delimiters, System.StringSplitOptions.RemoveEmptyEntries);
				CSV_DATA_INFO.Add(eachBit);
			}
		}
		return CSV_DATA_INFO;
	}

	public List<string[]> LoadCSVFromLocal(string fileName){
		if (File.Exists (fileName)) {
			string[] allLines = File.ReadAllLines (fileName);
			CSV_DATA_INFO.Clear ();
			// Unlike the resource loader, blank lines stay here, and each becomes an empty array.
			foreach (string d in allLines) {
				if (d != null) {
					string[] eachBit = d.Split (delimiters, System.StringSplitOptions.RemoveEmptyEntries);
					CSV_DATA_INFO.Add(eachBit);
				}
			}
			return CSV_DATA_INFO;
		}
		return null;
	}

}
