/*
 * Static helpers used across the game: lookups with defaults, CSV and matrix parsing of
 * TextAssets, epoch conversions, hex and debug logging, UI hit tests, currency conversions, a
 * reflection field copy and line interpolation. The CSV readers share one scheme: the first line
 * is the header, and each later line becomes a row keyed by header names, with cells turned into
 * int, float or string. readCommonDataCSV chains loadCSVFromAssetBundle and readCSV. The methods
 * keep no state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;
using LitJson;

public static class Utils 
{  
	/// <summary>
	/// A null key throws, as Dictionary does.
	/// </summary>
	public static T2 objectFromDict<T1,T2>(Dictionary<T1,T2> dict, T1 key, T2 defaultValue)
	{	
		if(dict.ContainsKey(key))
	  	{
	  		return dict[key];
	  	}
		else
		{
	  		return defaultValue;
		}
  	}

	public static object objectFromHashtable(Hashtable hash, string key, object defaultValue)
	{	
		if(hash.ContainsKey(key))
		{
	  		return hash[key];
	  	}
		else
		{
	  		return defaultValue;
		}
  	}
	
	/// <summary>
	/// The cast unboxes, so the stored type must match: readCSV stores "5" as int, and asking for
	/// float throws InvalidCastException.
	/// </summary>
	public static T valueFromHashtable<T>(Hashtable hash, string key, T defaultValue)
	{	
		if(hash.ContainsKey(key))
	  	{
	  		return (T)hash[key];
	  	}
		else
		{
	  		return defaultValue;
		}
	}
  
	//读取Asset csv表格成一个二维字典，不分大小写
	public static List<Dictionary<string, object>> readCSV_Dict(TextAsset csv)
	{	
		List<Dictionary<string,object>> dict_list = new List<Dictionary<string,object>>();
		// The lookahead splits on a comma only when an even number of quotes follows it, so commas
		// inside quoted cells stay: a,"b,c" gives a and "b,c".
		string CSV_SPLIT_PATTERN = @",(?=(?:[^""]*""[^""]*"")*(?![^""]*""))";
		string LINE_SPLIT_PATTERN = @"\r\n|\n\r|\n|\r";
		char[] TRIM_CHARS = { '\"' };
		var lines = Regex.Split(csv.text, LINE_SPLIT_PATTERN);        
		// A text with only a header, or none, gives an empty list.
		if (lines.Length <= 1) return dict_list;
		var header = Regex.Split(lines[0], CSV_SPLIT_PATTERN);
		for (var i=1; i < lines.Length; i++) 
		{
			var fld = Regex.Split(lines[i], CSV_SPLIT_PATTERN);
			// Rows whose first cell is empty, such as blank lines, are skipped.
			if(fld.Length == 0 || fld[0]==string.Empty) continue;
			var dict = new Dictionary<string,object>();
			// Extra cells past the header are dropped, and short rows simply lack the later keys.
			for(var j=0; j < header.Length && j < fld.Length; j++ ){
				string val = fld[j];
				// All leading and trailing quotes go, and every backslash is removed.
				val = val.TrimStart(TRIM_CHARS).TrimEnd(TRIM_CHARS).Replace("\\", string.Empty);
				object obj = val;
				int outInt;
				// Int is tried before float, so 3 stays int while 3.5 becomes float; anything else
				// stays a string.
				if( System.Int32.TryParse(val, out outInt) )
				{
					obj = outInt;
				}
				else
				{
				    float outFloat;
					if( float.TryParse(val, out outFloat))
					{
						obj = outFloat;
					}
				}

				// A repeated header name keeps the last cell.
				dict[header[j]] = obj;
			}
			dict_list.Add(dict);
		}
		return dict_list;
	}

	//读取Asset csv表格成一个二维hashtable表，区分大小写
        public static List<Hashtable> readCSV(TextAsset csv)
	{	
		List<Hashtable> table_list = new List<Hashtable>();
		string CSV_SPLIT_PATTERN = @",(?=(?:[^""]*""[^""]*"")*(?![^""]*""))";
        	string LINE_SPLIT_PATTERN = @"\r\n|\n\r|\n|\r";
		char[] TRIM_CHARS = { '\"' };
		var lines = Regex.Split(csv.text, LINE_SPLIT_PATTERN);        
        	if (lines.Length <= 1) return table_list;
		var header = Regex.Split(lines[0], CSV_SPLIT_PATTERN);
		for (var i=1; i < lines.Length; i++) 
		{
			var fld = Regex.Split(lines[i], CSV_SPLIT_PATTERN);
			if(fld.Length == 0 || fld[0]==string.Empty) continue;
			var table = new Hashtable();
			for(var j=0; j < header.Length && j < fld.Length; j++ ){
				string val = fld[j];
				// Only the enclosing quotes go, so an escaped quote at either end of the cell stays.
				if (val.Length > 1 && val[0] == '"' && val[val.Length - 1] == '"') val = val.Substring(1, val.Length - 2);
				// A literal backslash-n becomes a newline, and doubled quotes become one.
				val = val.Replace("\\n", "\n");
				val = val.Replace("\"\"", "\"");
				object obj = val;
				int outInt;
				if( System.Int32.TryParse(val, out outInt) )
				{
					obj = outInt;
				}
				else
				{
				    	float outFloat;
					if( float.TryParse(val, out outFloat))
					{
						obj = outFloat;
					}
				}
			
				table[header[j]] = obj;
			}
			table_list.Add(table);
		}
		return table_list;
	}
		
	//load csv file from asset bundle
	public static TextAsset loadCSVFromAssetBundle(string csvPath)
	{
		// Loads CommonData/ plus csvPath through Resources; the as-cast yields null when the asset
		// is missing or is not text.
		TextAsset csv = null;
		
		bool useResource = true;
		if(useResource)
		{
			string fullPath = "CommonData/"+csvPath;
			csv = Resources.Load(fullPath) as TextAsset;
		}
		else
		{
			AssetBundle commonDataAssetBundle = BundleLoader.current.bundles[kBundleType.commonData];
			string[] temp = csvPath.Split('/');
			csvPath = temp[temp.Length-1]+".csv";
			Debug.Log(csvPath);
			csv = commonDataAssetBundle.LoadAsset<TextAsset>(csvPath);
		}
	
		return csv;
	}

	//读取Asset csv表格成一个二维hashtable表，区分大小写
	public static List<Hashtable> readCommonDataCSV(string csvPath)
	{	
		// Returns null, not an empty list, when the file is not found.
		List<Hashtable> table_list = null;
		TextAsset csv = loadCSVFromAssetBundle(csvPath);
		if(csv != null)
		{
			table_list = readCSV(csv);
		}

       	return table_list;
	}

	public static List<List<int>> readMatrix(TextAsset matrix)
	{
		List<List<int>> ret_list = new List<List<int>>();
		string[] stringSeparators = new string[]{"\r\n", "\n\r", "\n"};
		// Blank lines vanish, and each cell goes through Convert.ToInt32, which throws
		// FormatException on text such as 1.5 or an empty cell.
		string[] lines = matrix.text.Split(stringSeparators, System.StringSplitOptions.RemoveEmptyEntries);
		foreach(string line in lines)
		{
			string[] items = line.Split(',');
			List<int> mat_line = new List<int>();
			for(int i = 0; i < items.Length; i++)
			{
				int item = System.Convert.ToInt32(items[i]);
				mat_line.Add(item);
			}
			ret_list.Add(mat_line);
		}
		return ret_list;
	}
	
	//读取一个字典csv文件，区分大小写
	public static Dictionary<string, object> readDictionary(TextAsset csv)
	{
		// Each non-empty line is key,value; cells after the second are ignored. A line without a
		// comma throws IndexOutOfRangeException, and a repeated key keeps its last value.
		Dictionary<string, object> ret = new Dictionary<string, object>();
		string LINE_SPLIT_PATTERN = @"\r\n|\n\r|\n|\r";
		var lines = Regex.Split(csv.text, LINE_SPLIT_PATTERN);
		if (lines.Length < 1) return ret;
		foreach (string line in lines)
		{
			if(isValidString(line))
			{
				string[] items = line.Split(',');
				string key = items[0];
				string val = items[1];
				object obj = val;
				int outInt;
				if(System.Int32.TryParse(val, out outInt))
				{
					obj = outInt;
				}
				else
				{
					float outFloat;
					if(float.TryParse(val, out outFloat))
					{
						obj = outFloat;
					}
				}
				ret[key] = obj;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Reverses the low four bytes and drops anything above them: 0x12345678 becomes 0x78563412.
	/// </summary>
	public static ulong swapEndian32(ulong input)
	{
		ulong val = (((input & (ulong)(0xFF000000)) >> 24) |
                ((input & (ulong)(0x00FF0000)) >> 8) |
                ((input & (ulong)(0x0000FF00)) << 8) |
                ((input & (ulong)(0x000000FF)) << 24)); 
		return val;
	}
	
	//UTC日期转成本地日期 (即将 seconds 换算成 1970 1.1 起的日期后，再根据local时间偏移)
	public static DateTime utcSecondsToDate(double seconds)
	{
		// Seconds after the Unix epoch are read as UTC, since ToLocalTime treats this unspecified
		// kind as UTC, and are then shifted to local time.
		DateTime startDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		return startDate.AddSeconds(seconds).ToLocalTime();
	}
	
	//本地日期转成本地日期 (即将 seconds 换算成 1970 1.1 起的日期)
	public static DateTime localSecondsToDate(double seconds)
	{
		// No shift is applied; the result keeps the unspecified kind.
		DateTime startDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		return startDate.AddSeconds(seconds);
	}
	
	/// <summary>
	/// Same as utcSecondsToDate, but counts milliseconds.
	/// </summary>
	public static DateTime timestampToDate(double timestamp)
	{
		DateTime startDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		return startDate.AddMilliseconds(timestamp).ToLocalTime();
	}

	//获取日期距1970.1.1 0:0:0 的总量
	public static double dateToTotalSeconds(DateTime date)
	{
		// Ticks are subtracted as they stand; the date's kind is not converted.
		DateTime baseTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		return (date-baseTime).TotalSeconds;
	}

	public static List<int> jsonDataToIntList(LitJson.JsonData data)
	{
		IList<JsonData> array = data.ValueAsArray();
		List<int> intArray = new List<int>();
		for(int i = 0; i < array.Count; i++)
		{
			intArray.Add(array[i].ValueAsInt());
		}
		
		return intArray;
	}

	/// <summary>
	///加密字符串（token加密方式）
	/// <summary>
	public static string md5Encrypt(string input)
	{
		// ASCII encoding turns each non-ASCII character into '?' before hashing; the 16-byte
		// digest comes out as 32 uppercase hex digits.
		var md5 = new MD5CryptoServiceProvider();
		var temp = Encoding.ASCII.GetBytes(input);
		var hash = md5.ComputeHash(temp);
        
        var sb = new StringBuilder();
		foreach (var b in hash)
		{
			sb.Append(b.ToString("X2"));
		}
		return sb.ToString();
	}
	
	//print byte
	public static void printByte(byte[] buffer, int readLen, string byteName){
		string logStr = "printByte===>\n";
		if(byteName != null && byteName.Length > 0)
		{
			logStr += "Byte Name: "+byteName+"\n";
		}
		// Bytes print as two uppercase hex digits joined by commas, and the Substring drops the
		// trailing comma.
		for(int i = 0; i < readLen; i++){
			logStr += buffer[i].ToString("X2");
			logStr += ",";
		}
		logStr = logStr.Substring(0, logStr.Length-1);
		Debug.Log(logStr);
	}
	
	//print AssetBundle
	public static void printAssetBundle(AssetBundle bundle, string bundleName)
	{
		string logStr = "printAssetBundle===>\n";
		if(bundleName != null && bundleName.Length > 0)
		{
			logStr += "BundleName Name: "+bundleName+"\n";
		}
		if(bundle != null)
		{
			// Each asset is written through its ToString, one per line.
			UnityEngine.Object[] assets = bundle.LoadAllAssets();
			foreach(UnityEngine.Object asset in assets)
			{
				logStr = logStr + asset + "\n";
			}
		}
		Debug.Log(logStr);
	}
	
	//print hashtable
	public static void printHashtable(Hashtable hash, string hashName){
		string logStr = "printHashtable===>\n";
		if(hashName != null && hashName.Length > 0)
		{
			logStr += "Hashtable Name: "+hashName+"\n";
		}
		if(hash != null){
			foreach(DictionaryEntry de in hash)
			{
				logStr = logStr + de.Key + "=" + de.Value + "\n";
			}
		}
		Debug.Log(logStr);
	}
	
    public static void printDictionary<T1, T2>(Dictionary<T1, T2> dict, string dictName)
    {
        string logStr = "printDictionary===>\n";
        if (dictName != null && dictName.Length > 0)
        {
            logStr += "dictName Name: " + dictName + "\n";
        }
        if (dict != null)
        {
            foreach (KeyValuePair<T1, T2> kv in dict)
            {
                logStr = logStr + kv.Key + "=" + kv.Value + "\n";
            }
        }
        Debug.Log(logStr);
    }
	
	//print arraylist
	public static void printArrayList(ArrayList list, string listName){
		string logStr = "printArrayList===>\n";
		if(listName != null && listName.Length > 0){
			logStr += "ArrayList Name: "+listName+"\n";
		}
		if(list != null){
			foreach(var obj in list){
				logStr = logStr + obj + "\n";
			}
		}
		Debug.Log(logStr);
	}
	
   public static void printList<T>(List<T> list, string listName)
   {
        string logStr = "printList===>\n";
        if (listName != null && listName.Length > 0)
        {
            logStr += "List Name: " + listName + "\n";
        }
        // A null list logs only the header line.
        if (list != null)
        {
            foreach (var obj in list)
            {
                logStr = logStr + obj + "\n";
            }
        }
        Debug.Log(logStr);
    }
	
	/// <summary>
	///判断指定字符串是否符合条件
	/// <summary>
	public static bool isValidString(string str)
	{
		// Only null and empty fail; whitespace counts as valid.
		if(str == null)
		{
			return false;
		}
		
		if(str.Length == 0)
		{
			return false;
		}
		
		return true;
	}
	
	///

	///移动设备当前的触摸是否在UI上的处理
	///

	public static bool isTouchOnUI()
	{
		// True when any current touch hits a collider on the layer named UI; with no touches the
		// result is false.
		foreach(Touch touch in Input.touches)
		{
			if(UICamera.Raycast(touch.position))
			{
				if((LayerMask.NameToLayer("UI") == UICamera.lastHit.collider.gameObject.layer))
				{
					return true;
				}
			}
		}
		return false;
	}
	///

	///网络版中获取鼠标是否在UI上的处理
	///

	public static bool isMouseOnUI()
	{
		// Unlike isTouchOnUI, the layer is compared with the fixed index 5, not looked up by name.
		if(UICamera.Raycast(Input.mousePosition))
		{
			if((UICamera.lastHit.collider.gameObject.layer == 5))
			{
				return true;
			}
		}
		return false;
	}
	
	public static void runAfterDelay(Action act, float delay)
	{
		// A null action is dropped rather than queued.
		if(act != null)
		{
			Loom.QueueOnMainThread( () =>{
				act();
			},delay);
		}
	}
	
	public static int leftTimeToDiamond(long leftTime)
	{
		// Rounds up: 31 gives 2, and 0 gives 0.
		int diamond = Mathf.CeilToInt(leftTime / 30.0f);
		return diamond;
	}
	
	public static long coinToDiamond(long coin)
	{
		// Rounds up for each started 1200 coins: 1201 gives 2. CeilToInt returns an int before it
		// widens to long.
		long diamond = Mathf.CeilToInt(coin / 1200.0f);
		return diamond;
	}
	
	public static long coinToCube(long coin)
	{
		// Same rounding per 600: 600 gives 1, and 601 gives 2.
		long cube = Mathf.CeilToInt(coin / 600.0f);
		return cube;
	}
	
	public static void propertyCopy(object src, object dst)
	{
		// Copies fields, not properties, matched by name and exact type, private and static ones
		// included; constants are skipped since they cannot be set.
		BindingFlags bindFlags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		FieldInfo[] dstFields = dst.GetType().GetFields(bindFlags);
		FieldInfo[] srcFields = src.GetType().GetFields(bindFlags);
			
		foreach (var srcField in srcFields)
		{
			var dstField = dstFields.FirstOrDefault(field => field.Name == srcField.Name);
			if (dstField != null && !dstField.IsLiteral && srcField.FieldType == dstField.FieldType)
			{
				dstField.SetValue(dst, srcField.GetValue(src));
			}
		}
	}
	
	//获取一个含双字节字符串的单字符串长度(一个中文按两个字符算).
	public static int getStrLength(string str)
	{
		// Big-endian UTF-16 puts each unit's high byte first, at an even index, and a zero there
		// is skipped, so ASCII counts 1 and a CJK character 2: a中 gives bytes 00 61 4E 2D and
		// length 3.
		if(string.IsNullOrEmpty(str))
		{
			return 0;	
		}
		int	iLength = 0;
		byte[]	Bytes =	System.Text.Encoding.BigEndianUnicode.GetBytes(str);
		for(int	i=0; i<Bytes.Length; i++)
		{
			if(Bytes[i] == 0 && i%2 == 0)
			{
				continue;
			}
			else
			{
				iLength++;
			}
		}
		return iLength;
	}
		
	public static void openInAppWeb(string url)
	{
	}
	
	public static bool isMobileDevice()
	{
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return true;
		}
		return false;
	}
	
	public static Vector3 getPointOnLine_pp(Vector3 p1, Vector3 p2, float y, bool snip=false)
	{
		// Interpolates x and z where the line through p1 and p2 reaches height y: p1 (0,0,0), p2
		// (2,4,6) and y 2 give (1,2,3). Equal heights divide by zero and give infinite or NaN
		// coordinates.
		float x = p1.x+(p2.x-p1.x)*(y-p1.y)/(p2.y-p1.y);
		float z = p1.z+(p2.z-p1.z)*(y-p1.y)/(p2.y-p1.y);

		if(snip)
		{
			// Snipping rounds all three coordinates to whole numbers.
			return new Vector3((float)Mathf.RoundToInt(x), (float)Mathf.RoundToInt(y), (float)Mathf.RoundToInt(z));
		}
		return new Vector3(x, y, z);
	}

	public static Vector3 getPointOnLine_vp(Vector3 v, Vector3 p, float y)
	{
		// Walks from p along direction v until height y; a v.y of zero gives infinite or NaN
		// results.
		float x = p.x+v.x/v.y*(y-p.y);
		float z = p.z+v.z/v.y*(y-p.y);
		return new Vector3(x, y, z);
	}
}
