using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Stores objects as strings in PlayerPrefs, either as XML or as JSON.
/// </summary>
public class Prefs
{


    public static void Save <T> (string name, T instance)
    {
        //build a serializer
        XmlSerializer serializer = new XmlSerializer (typeof(T));
        using (MemoryStream stream = new MemoryStream())
        {
            //serialise the object, This is stored into the stream
            serializer.Serialize (stream, instance);
            //Save this into Player Prefs
            PlayerPrefs.SetString(name, System.Text.Encoding.UTF8.GetString(stream.ToArray()));
        }
    }

    public static T Load<T>(string name)
    {
        //check if the key exists
        //incase the key does not exist, retrun the default value
        if (!PlayerPrefs.HasKey (name))
            return default(T);
        //build a serializer
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        XmlReaderSettings settings = new XmlReaderSettings();
        // With no resolver, external entities and DTD references are not fetched while reading.
        settings.XmlResolver = null;

        //Gaining the bytes from Player prefs
        using (MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(PlayerPrefs.GetString(name))))
        using (XmlReader reader = XmlReader.Create(stream, settings))
        {
            //deserialize the object from the stream
            return (T)serializer.Deserialize(reader);
        }
    }
    
    public static void SaveJson<T>(string Key, T Instance)
    {
        
        string StringToSave = Newtonsoft.Json.JsonConvert.SerializeObject(Instance);
        PlayerPrefs.SetString(Key, StringToSave);
    }

    /// <summary>
    /// This does not check HasKey, and MoreGameApi checks it before loading.
    /// </summary>
    public static T LoadJson<T>(string Key)
    {

        string StringToLoad = PlayerPrefs.GetString(Key);
        return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(StringToLoad);
    }
}
