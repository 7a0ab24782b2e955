/*
 * Reads a music list from a JSON text asset under Resources and looks up song and artist names by
 * array index. LoadAndCache keeps the parsed tree in JsonData_. Without that call, each getter
 * loads and parses the asset again on every lookup.
 */
using UnityEngine;
using SimpleJSON;

public class JSONMusicListJsonLoader{

	public JSONNode JsonData_;
    
    //------------------------------------------------------
    // ref:http://wiki.unity3d.com/index.php?title=SimpleJSON#SimpleJSON_C.23
    // Unityで使用する場合Resourcesの中にJSONファイルを置くこと！
    //------------------------------------------------------
    private JSONNode LoadJsonText()
    {
        // The as cast gives null when the loaded asset is not a TextAsset.
        TextAsset file = Resources.Load("JSON/JSONMusicList") as TextAsset;
        JSONNode json = JSONNode.Parse(file.text);
        return json;
    }

    public void LoadAndCache()
    {
        JsonData_ = LoadJsonText();
    }


    public string GetMusicName( int _Index)
	{
		string MusicName = null;

        // When nothing is cached, the tree parsed here is used for this one lookup and then
        // dropped.
        if (null == JsonData_ )
        {
            JSONNode json = LoadJsonText();
            MusicName = json[_Index]["MusicName"].Value;
        }
        else
        {
            MusicName = JsonData_[_Index]["MusicName"].Value;
        }
        
        // A null name is turned into an empty string, so this method never returns null.
        if (MusicName == null) return string.Empty;


        return MusicName;
	}

    public string GetArtistName(int _Index)
    {
        string ArtistName = null;

        if ( null == JsonData_ )
        {
            JSONNode json = LoadJsonText();
            ArtistName = json[_Index]["Artist"].Value;
        }
        else
        {
            ArtistName = JsonData_[_Index]["Artist"].Value;
        }

        if (ArtistName == null) return string.Empty;


        return ArtistName;
    }

}
