/*
 * Holds a hero bundle description read from XML: a bundle version, a download URL for one
 * platform, and a map from hero id to head name. LoadValuesFromXML reads those parts and passes
 * them to Init, which stores them and builds the list of available hero ids from the map's keys.
 */
using System;
using System.Collections.Generic;
using System.Xml;

public class HeroesBundle : ConfigurationData
{

    private static readonly string HEROES_BUNDLE = "heroesBundle";
    private static readonly string BUNDLE_VERSION = "bundleVersion";
    private static readonly string HERO = "hero";
    private static readonly string ID = "id";
    private static readonly string HEAD = "head";
    private static readonly string URL = "url";
    /// <summary>
    /// Only the android child of the url element is read, whatever platform the code runs on.
    /// </summary>
    private static readonly string PLATFORM = "android";

    private int mVersion;
    private string mUrl;
    private Dictionary<String, String> mHeads;

    private string[] mAvailableHeroes;

    public int Version{
        get{
            return mVersion;
        }
    }

    public string Url{
        get{
            return mUrl;
        }
    }

    public string[] AvailableHeroes{
        get{
            return mAvailableHeroes;
        }
    }

    public HeroesBundle(XmlDocument document)
    {
        LoadValuesFromXML(document);
    }

    /// <summary>
    /// Unknown hero ids yield null rather than throwing.
    /// </summary>
    public string GetHeadName(string heroID){
        string headName = null;
        if(mHeads.ContainsKey(heroID)) {
            headName = mHeads[heroID];
        }
        return headName;
    }

    public void LoadValuesFromXML(XmlDocument document)
    {
        mHeads = new Dictionary<String, String>();

        XmlNodeList heroesNodes = document.GetElementsByTagName(HERO);

        // Selecting from the document finds heroesBundle only as the root element; a missing root
        // or bundleVersion attribute throws, and Int32.Parse throws on non-numeric text.
        int version = Int32.Parse(document.SelectSingleNode(HEROES_BUNDLE).Attributes[BUNDLE_VERSION].Value);
        XmlNode urlNode = document.GetElementsByTagName(URL).Item(0);
        string url = urlNode.SelectSingleNode(PLATFORM).InnerText;

        foreach (XmlNode node in heroesNodes)
        {
            string heroID = node.Attributes[ID].Value;
            string head = node.SelectSingleNode(HEAD).InnerText;
            // Add throws on a repeated hero id, which aborts the whole load.
            mHeads.Add(heroID, head);
        }

        Init(version, url, mHeads);
    }

    private void Init(int version, string url, Dictionary<string, string> headNames){

        mVersion = version;
        mUrl = url;
        mHeads = headNames;

        // The order follows the dictionary's key enumeration, which is not guaranteed to match
        // document order.
        mAvailableHeroes = new string[mHeads.Count];
        int i = 0;
        foreach(String heroID in mHeads.Keys){
            mAvailableHeroes[i] = heroID;
            i++;
        }
    }
}
