/*
 * Serializable id, name and url describing a hero, attached to Attributes.heroInfo when the
 * fighter is a hero.
 */
using System;

namespace Combats
{
    [Serializable]
    public class Hero
    {
        public string id;

        public string name;

        public string url;

        public Hero(string id, string name, string url)
        {
            this.id = id;
            this.name = name;
            this.url = url;
        }
    }
}
