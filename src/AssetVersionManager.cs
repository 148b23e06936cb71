/*
 * Parses asset version lists, one comma-separated record per line, into a table keyed by file name
 * without extension. It also reads the bundled version string for Android from a Resources text
 * file.
 */
using System.Collections.Generic;
using System;
using System.IO;

using UnityEngine;

public class AssetVersionData
{
	public int		version;
	public string	filename;
	public int		revision;
	public int		count;

	public AssetVersionData()
	{
		
	}

	public static AssetVersionData GetData( string line )
	{
		if( string.IsNullOrEmpty( line ) ){ return null; }

		AssetVersionData	a_data = new AssetVersionData();

		// Fields are version, filename, revision and an optional count; "3,ui.ab,12" gives version
		// 3, revision 12 and count 0. A line with fewer than three fields, or a non-numeric number
		// field, throws.
		string[] splits = line.Split(","[0]);

		a_data.version		= int.Parse( splits[0] );
		a_data.filename		= splits[1];
		a_data.revision		= int.Parse( splits[2] );

		if( splits.Length >= 4 )
		{
			// 参照アセットバンドルの数
			a_data.count	= int.Parse( splits[3] );
		}
		else
		{
			a_data.count	= 0;
		}

		return	a_data;
	}
}

public class AssetVersionManager
{
    public static string ASEETBUNDLEFILE_EXTENTION = ".ab";
	public static string FILE_EXTENTION = ".av";
	public static string REFSFILE_EXTENTION = ".refs";	//参照用

	public	const	string		ATTACHED_VERSION_FILENAME	= "attached";

	public static System.Collections.Generic.Dictionary<string, AssetVersionData> Load( byte[] data )
	{
		if( data == null ){ return null; }

		Dictionary<string, AssetVersionData>		version_table = null;

		using( MemoryStream mems = new MemoryStream( data ) )
		{
			using( StreamReader reader = new StreamReader( mems ) )
			{
				version_table = new Dictionary<string, AssetVersionData>();

				while( true )
				{
					string line = reader.ReadLine();
					if( line == null ){ break; }

					AssetVersionData	version_data = AssetVersionData.GetData( line );
					if( version_data == null ){ continue; }

					string	filename = Path.GetFileNameWithoutExtension( version_data.filename );
					// For duplicate names the first record is kept. Empty lines are skipped, and
					// empty data yields an empty table.
					if( version_table.ContainsKey( filename ) )
					{
						continue;
					}

					version_table.Add( filename, version_data );
				}
			}
		}

		return	version_table;
	}

	public static void ReadAttachedVersion( out string asset_version )
	{
		asset_version = string.Empty;

		TextAsset asset = Resources.Load(ATTACHED_VERSION_FILENAME) as TextAsset;

		if( asset == null )
		{
			return;
		}

		string[]		infos = asset.text.Split( "\n"[0] );
		string			os_str = string.Empty;

		os_str = BraveRix.eOSType.eOSType_Android.ToString();

		int count = infos.Length;
		for( int i = 0; i < count; i++ )
		{
			// The first line containing the Android OS type name wins. Its second comma field,
			// stripped of carriage returns, becomes the version; with no match the result stays
			// empty.
			if( infos[i].Contains(os_str) == false ){ continue; }

			var values = infos[i].Split(","[0]);

			asset_version = values[1];
			asset_version = asset_version.Replace("\r", string.Empty);
			break;
		}
	}
}
