using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Avatar handler which takes care of caching and loading avatar textures.
/// </summary>
public class AvatarHandler
{
    private static readonly int MAX_TRIES = 3;
    private const double MAX_STORAGE_TIME = 604800d; // NOTE: 1 week

    private static readonly string AVATARS_PATH = Application.persistentDataPath + Path.DirectorySeparatorChar + "Avatars" + Path.DirectorySeparatorChar;
    private static readonly string TEMP_FOLDER = "temp" + Path.DirectorySeparatorChar;
    private static readonly string PNG_EXTENSION = ".png";
    
    private Action<Texture2D> mCallbackOnLoaded;
    private bool mCacheImage;
    private bool mPersistentCache;
    private string mFilePath;

    /// <summary>
    /// Instantiates a new avatar handler instance.
    /// </summary>
    public AvatarHandler()
    {
        if (!Directory.Exists(AVATARS_PATH))
        {
            Directory.CreateDirectory(AVATARS_PATH);
        }

        if (!Directory.Exists(AVATARS_PATH + TEMP_FOLDER))
        {
            Directory.CreateDirectory(AVATARS_PATH + TEMP_FOLDER);
        }
    }

    /// <summary>
    /// Tries to load an avatar from memory.
    /// NOTE: If it's not possible to load it, it asks the back-end for it.
    /// </summary>
    /// <param name="userID">User whose avatar is to be loaded.</param>
    /// <param name="isOpponent">If <c>true</c>, we are loading the avatar of a user we played against.</param>
    /// <param name="callbackOnLoad">Callback whose parameter is the avatar.</param>
    /// <param name="cacheImage">If <c>true</c>, the image will be cached after it is downloaded, otherwise false.</param>
    /// <param name="persistentCache">If <c>true</c>, the image will be cached in disk so that it won't get deleted. Only relevant if <c>cacheImage</c> is </param>
    /// <param name="forceDownload">If <c>true</c>, we download the image even if it exists in disk.</param>
    public void LoadAvatar(string userID, bool isOpponent, Action<Texture2D> callbackOnLoad, bool cacheImage = false, bool persistentCache = false, bool forceDownload = false)
    {
        mCallbackOnLoaded = callbackOnLoad;
        mCacheImage = cacheImage;
        mPersistentCache = persistentCache;

        string path = GeneratePath(userID, mPersistentCache);

        if (!forceDownload && File.Exists(path))
        {
            LoadFromDisk(userID, isOpponent, persistentCache);
        }
        else
        {
            Download(userID, isOpponent);
        }
    }

    /// <summary>
    /// Saves an avatar to memory.
    /// </summary>
    /// <param name="userID">User whose avatar is this.</param>
    /// <param name="avatar">Avatar's texture.</param>
    /// <param name="persistentCache">If <c>true</c>, the image will be cached in disk so that it won't get deleted.</param>
    public void SaveToDisk(string userID, Texture2D avatar, bool persistentCache = false)
    {
        string path = GeneratePath(userID, persistentCache);

        try
        {
            byte[] bytes = avatar.EncodeToPNG();

            // NOTE: This is going to replace existing files or create the folder if it doesn't exist.
            File.WriteAllBytes(path, bytes);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Removes an avatar from storage.
    /// </summary>
    /// <param name="userID">User whose avatar is to be removed.</param>
    /// <param name="persistentCache">If <c>true</c>, we erase it from the persistent direcotry.</param>
    public void RemoveAvatar(string userID, bool persistentCache)
    {
        string path = GeneratePath(userID, persistentCache);

        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    /// <summary>
    /// Removes all avatars which haven't been written in a predefined time.
    /// NOTE: Only the cache is cleaned.
    /// NOTE: Persistent and temporal are two different folders.
    /// </summary>
    /// <param name="laterWriteTimeAllowed">Max amount of seconds that the function tolerates before a file is removed.</param>
    public void CleanUp(double laterWriteTimeAllowed = MAX_STORAGE_TIME)
    {
        string path = AVATARS_PATH + TEMP_FOLDER;

        if (Directory.Exists(path))
        {
            string[] filePaths = Directory.GetFiles(path, "*" + PNG_EXTENSION);

            for (int i = 0; i < filePaths.Length; i++)
            {
                DateTime lastTimeWrittenUtc = File.GetLastWriteTimeUtc(filePaths[i]);

                if ((DateTime.UtcNow - lastTimeWrittenUtc).TotalSeconds > laterWriteTimeAllowed)
                {
                    File.Delete(filePaths[i]);
                }
            }
        }
    }

    /// <summary>
    /// Loads an avatar from disk.
    /// NOTE: If it fails, it tries downloading it.
    /// </summary>
    /// <param name="userID">User whose avatar is to be loaded.</param>
    /// <param name="isOpponent">If <c>true</c>, the avatar belongs to a user we played against.</param>
    /// <param name="persistentCache">If <c>true</c>, we load it from the persistent path.</param>
    private void LoadFromDisk(string userID, bool isOpponent, bool persistentCache)
    {
        string path = GeneratePath(userID, persistentCache);

        try
        {
            byte[] bytes = File.ReadAllBytes(path);
            
            Texture2D tex = new Texture2D(2,2);
            tex.LoadImage(bytes);
            
            if (mCallbackOnLoaded != null)
            {
                mCallbackOnLoaded(tex);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            Download(userID, isOpponent);
        }
    }
    
    /// <summary>
    /// Download an avatar from the back-end.
    /// NOTE: Avatars are downloaded by URL.
    /// </summary>
    /// <param name="userID">User whose avatar is to be downloaded.</param>
    /// <param name="isOpponent">If <c>true</c>, the avatar belongs to a user we played against.</param>
    /// <param name="tries">Current iteration of the recursive call.</param>
    private void Download(string userID, bool isOpponent, int tries = 0)
    {
        Singleton<Backend>.Instance.UserGetAvatar(userID, isOpponent, (response, avatar) =>
        {
            if (response.Status == ResponseStatus.OK)
            {
                if (mCacheImage && avatar != null)
                {
                    SaveToDisk(userID, avatar, mPersistentCache);
                }

                if (mCallbackOnLoaded != null)
                {
                    mCallbackOnLoaded(avatar);
                }
            }
            else
            {
                if (tries < MAX_TRIES)
                {
                    ++tries;
                    Download(userID, isOpponent, tries);
                }
                else if (mCallbackOnLoaded != null)
                {
                    mCallbackOnLoaded(null);
                }
            }
        });
    }
    
    /// <summary>
    /// Generates the path of a given avatar by its user ID.
    /// </summary>
    /// <returns>The avatar's path.</returns>
    /// <param name="userID">User whose avatar path is being generated.</param>
    /// <param name="persistentCache">If <c>true</c>, the image's path will belong to the persistent folder.</param>
    private string GeneratePath(string userID, bool persistentCache)
    {
        string path = AVATARS_PATH;
        
        if (!persistentCache)
        {
            path += TEMP_FOLDER; 
        }
        
        path += userID + PNG_EXTENSION;
        
        return path;
    }
}
