public static class Paths
{
	public static string ToCDNURI(string fileName)
	{ 
		System.Text.StringBuilder sb = new System.Text.StringBuilder();

		string baseurl = ParameterGetter.GetParameter("cdn_url");

		// On desktop players and editors the page parameter is ignored and files are read from the
		// data folder.
		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXEditor || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXPlayer)
		{
			baseurl = 
				"file://"+UnityEngine.Application.dataPath+"/";
		}

		// The base is concatenated unchanged, so it must end with a slash; with no parameter only
		// the file name remains.
		sb.Append(baseurl);
		sb.Append(fileName);

		return sb.ToString();
	}

	public static string ToPlatformURI(string fileName)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		
		// Same rules as ToCDNURI, but reads the base_url parameter.
		string baseurl = ParameterGetter.GetParameter("base_url");
		
		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXEditor || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXPlayer)
		{
			baseurl = 
				"file://"+UnityEngine.Application.dataPath+"/";
		}
		
		sb.Append(baseurl);
		sb.Append(fileName);
		
		return sb.ToString();
	}
}
