/*
 * Singleton that holds hero names and avatar strings keyed by hero ID, filled on Awake from an XML
 * text asset unless useURL is set. Hero textures are fetched from a URL by a coroutine and cached
 * by ID, so later requests for the same hero are answered from the cache.
 */
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Combats
{
    public class HeroesSpriteLoader : Singleton<HeroesSpriteLoader>
    {
        public TextAsset heroesXML;
        public bool      useURL;

        private Dictionary<string, string> heroNames = new Dictionary<string, string>();
        private Dictionary<string, string> heroAvatars = new Dictionary<string, string>();
        private Dictionary<string, Texture2D> heroTextures = new Dictionary<string, Texture2D>();

        void Awake()
        {
            if (useURL)
                LoadFromUrl();
            else
                LoadFromXml();
        }

        /// <summary>
        /// Returns true and both values only when the ID is in both tables; otherwise it returns
        /// false with both outputs set to empty strings.
        /// </summary>
        public bool GetHeroInfo(string id, out string name, out string avatar)
        {
            var status = false;

            if (heroNames.ContainsKey(id) && heroAvatars.ContainsKey(id))
            {
                name = heroNames[id];
                avatar = heroAvatars[id];
                status = true;
            }
            else
            {
                name = string.Empty;
                avatar = string.Empty;
            }

            return status;
        }

        private void LoadFromXml()
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources such as DTDs referenced by the XML are not
            // fetched.
            doc.XmlResolver = null;
            doc.LoadXml(heroesXML.text);
            XmlNodeList list = doc.GetElementsByTagName("heroe");

            foreach (XmlElement node in list)
            {
                var id = string.Empty;
                var name = string.Empty;
                var icon = string.Empty;
                XmlNodeList tmp;

                // Searches all descendants and takes the first match; a missing child leaves the
                // value empty.
                if ((tmp = node.GetElementsByTagName("id")).Count > 0)
                    id = tmp.Item(0).InnerText;

                if ((tmp = node.GetElementsByTagName("name")).Count > 0)
                    name = tmp.Item(0).InnerText;

                if ((tmp = node.GetElementsByTagName("icon")).Count > 0)
                    icon = tmp.Item(0).InnerText;

                // Entries without an ID are skipped, and a repeated ID makes Add throw.
                if (id != string.Empty)
                {
                    heroNames.Add(id, name);
                    heroAvatars.Add(id, icon);
                }
            }
        }

        private void LoadFromUrl()
        {
            var list = new List<Hero>();

            foreach (var hero in list)
                DownloadHero(hero, (texture) => { });
        }

        public void DownloadHero(Hero hero, System.Action<Texture2D> callback)
        {
            // A cached texture is handed to the callback right away, before this method returns.
            if (heroTextures.ContainsKey(hero.id))
                callback(heroTextures[hero.id]);
            else
            {
                heroNames[hero.id] = hero.name;
                StartCoroutine(DownloadTexture(hero.url, hero.id, callback));
            }
        }

        private IEnumerator DownloadTexture(string url, string heroId, System.Action<Texture2D> callback)
        {
            WWW www = new WWW(url);

            yield return www;

            // On a download error, nothing is cached and the callback is never called.
            if (string.IsNullOrEmpty(www.error))
            {
                heroTextures[heroId] = www.texture;
                callback(heroTextures[heroId]);
            }
        }

        private Hero ConstructHero(string id)
        {
            // Throws if the ID is missing from either table.
            return new Hero(id, heroNames[id], heroAvatars[id]);
        }
    }
}
