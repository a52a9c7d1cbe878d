/*
 * Loads one kind of configuration object, keyed by the type name of T, either from a cached XML
 * file or from the backend. LoadXml compares the version stored in PlayerPrefs under that name
 * with the newest version passed in: on a match it parses the file on disk, and otherwise, or when
 * that parse yields nothing, it downloads. A successful download is parsed, saved to disk with its
 * version, and handed to the callback. A parse error or repeated request failures hand the
 * callback default(T). Subclasses supply the backend request and the parsing step.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;

public abstract class ConfigurationLoader<T>  where T : ConfigurationData
{
    private static readonly string XML_EXTENSION = ".xml";
    /// <summary>
    /// Counts retries after the first request: tries starts at 0 and is checked before it is
    /// incremented, so up to four requests are made before giving up.
    /// </summary>
    private static readonly int MAX_TRIES = 3;

    protected Action<System.Object, T> mOnXmlLoadedCallback;
    /// <summary>
    /// Stored here so the asynchronous download callback can save the file under the version
    /// requested in LoadXml.
    /// </summary>
    private int mNewestVersion;

    protected ConfigurationLoader()
    {
    }

    public void LoadXml(int newestVersion, Action<System.Object, T> onXmlLoadedCallback)
    {
        mOnXmlLoadedCallback = onXmlLoadedCallback;
        mNewestVersion = newestVersion;
        string type = typeof(T).Name;

        if (PlayerPrefs.HasKey(type)
            && PlayerPrefs.GetInt(type) == newestVersion)
        {
            T document;
            // LoadFromDisk returns default(T) when the file is missing or building from it throws,
            // and that result sends the flow to a download.
            if ((document = LoadFromDisk(type)) != null)
            {
                onXmlLoadedCallback(this, document);
            }
            else
            {
                DownloadXml(0);
            }
        }
        else
        {
            DownloadXml(0);
        }
    }

    private T LoadFromDisk(string filename)
    {
        T ret = default(T);

        string configurationPath = Application.persistentDataPath + Configuration.RELATIVE_PATH + filename + XML_EXTENSION;


        if (File.Exists(configurationPath))
        {
            XmlDocument document = new XmlDocument();

            try
            {
                document.Load(configurationPath);


                ret = BuildObject(document);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        return ret;
    }

    private void SaveToDisk(int version, XmlDocument document)
    {

        string type = typeof(T).Name;
        string configurationPath = Application.persistentDataPath + Configuration.RELATIVE_PATH + type + XML_EXTENSION;

        try
        {
            document.Save(configurationPath);
            // The version is recorded only after the save succeeds, so a failed write does not
            // mark the cached file as current.
            PlayerPrefs.SetInt(typeof(T).Name, version);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    private void DownloadXml(int tries)
    {
        
        MakeBackendCall((response, document) =>
            {
                if (response.Status == ResponseStatus.OK)
                {
                    try
                    {
                        T parsedDocument = BuildObject(document);
                        // Parsing comes before saving, so a document that fails to build is
                        // neither cached nor versioned.
                        SaveToDisk(mNewestVersion, document);
                        mOnXmlLoadedCallback(this, parsedDocument);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                        mOnXmlLoadedCallback(this, default(T));
                    }
                }
                else
                {
                    if (tries < MAX_TRIES)
                    {
                        tries ++;
                        DownloadXml(tries);
                    }
                    else
                    {
                        mOnXmlLoadedCallback(this, default(T));
                    }
                }
            });
    }

    protected abstract void MakeBackendCall(Action<BackendResponse, XmlDocument> callback);
    protected abstract T BuildObject(XmlDocument document);
}
