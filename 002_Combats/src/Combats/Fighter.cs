/*
 * Serializable record for one team member: display name, id used by Team.SwapFighters to find it,
 * slot number Team.SetFormation uses to place it on the field, line-up flag and combat attributes.
 */
using System;

namespace Combats
{
    [Serializable]
    public class Fighter
    {
        public string name;

        public string id;

        public int position;

        public bool isLinedUp;

        public Attributes attributes;

        public Fighter(string name, string id, int position, bool isLinedUp, Attributes attributes)
        {
            this.name = name;
            this.id = id;
            this.position = position;
            this.isLinedUp = isLinedUp;
            this.attributes = attributes;
        }
    }
}
