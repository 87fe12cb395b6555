using System.Collections.Generic;
using UnityEngine;

namespace Battle.TBC
{
    /// <summary>
    /// The turn timeline: one icon per battle character, keyed by its timelineId, placed at
    /// 0 (about to act) to 1 (waits the longest) from the character's WP. Each living character
    /// has a signpost on the line; a dead one is taken off (its icon goes to the dead position).
    /// GetActiveChara answers whose icon stands at the front: the living signposted character
    /// with the lowest position, the one registered first on a tie (the party before the wave).
    /// The selection flags (whether the icons take target taps, the change lock of an all-enemy
    /// skill, the selection animation) and the target mark are kept; nothing is drawn.
    /// </summary>
    public class TBCTimeline : MonoBehaviour
    {
        private class Icon
        {
            public BattleCharacter chara;
            public float position = 1f;
            public bool signpost = true;
            public bool dead;
            public float shakeTime;
        }

        public float shakeDuration = 0.3f;

        private readonly List<Icon> icons = new List<Icon>();

        private bool isSelectActive = true;
        private bool isChangeLock;
        private bool isSelecting;
        private int targetId = -1;

        public void AddCharacterIcon(BattleCharacter chara)
        {
            if (chara == null)
            {
                return;
            }
            RemoveCharacaterIcon(chara.timelineId);
            Icon icon = new Icon();
            icon.chara = chara;
            icons.Add(icon);
        }

        public void RemoveCharacaterIcon(int timelineId)
        {
            icons.RemoveAll(icon => icon.chara == null || icon.chara.timelineId == timelineId);
            if (targetId == timelineId)
            {
                targetId = -1;
            }
        }

        public void SetPlayerPosition(int timelineId, float position)
        {
            SetPosition(timelineId, position);
        }

        public void SetEnemyPosition(int timelineId, float position)
        {
            SetPosition(timelineId, position);
        }

        public void SetDeadPosition(int timelineId, float position)
        {
            Icon icon = Find(timelineId);
            if (icon != null)
            {
                icon.position = Mathf.Clamp01(position);
                icon.dead = true;
            }
        }

        public void EnablePlayerSignpost(int timelineId)
        {
            SetSignpost(timelineId, true);
        }

        public void DisablePlayerSignpost(int timelineId)
        {
            SetSignpost(timelineId, false);
        }

        public void DisableEnemySignpost(int timelineId)
        {
            SetSignpost(timelineId, false);
        }

        public void SetShake(int timelineId)
        {
            Icon icon = Find(timelineId);
            if (icon != null)
            {
                icon.shakeTime = shakeDuration;
            }
        }

        public BattleCharacter GetActiveChara()
        {
            Icon front = null;
            foreach (Icon icon in icons)
            {
                if (icon.chara == null || !icon.signpost || icon.dead || icon.chara.HP <= 0)
                {
                    continue;
                }
                if (front == null || icon.position < front.position)
                {
                    front = icon;
                }
            }
            return front != null ? front.chara : null;
        }

        /// <summary>Marks the enemy that the player targets.</summary>
        public void SetTarget(int timelineId)
        {
            targetId = timelineId;
        }

        public void SetSelectActive(bool isActive)
        {
            isSelectActive = isActive;
        }

        public void SetChangeLock(bool isChangeLock)
        {
            this.isChangeLock = isChangeLock;
        }

        public void SetSelecting(bool isSelecting)
        {
            this.isSelecting = isSelecting;
        }

        void Update()
        {
            foreach (Icon icon in icons)
            {
                if (icon.shakeTime > 0f)
                {
                    icon.shakeTime = Mathf.Max(0f, icon.shakeTime - Time.deltaTime);
                }
            }
        }

        private void SetPosition(int timelineId, float position)
        {
            Icon icon = Find(timelineId);
            if (icon != null)
            {
                icon.position = Mathf.Clamp01(position);
                icon.dead = false;
            }
        }

        private void SetSignpost(int timelineId, bool enabled)
        {
            Icon icon = Find(timelineId);
            if (icon != null)
            {
                icon.signpost = enabled;
                if (enabled)
                {
                    icon.dead = false;
                }
            }
        }

        private Icon Find(int timelineId)
        {
            foreach (Icon icon in icons)
            {
                if (icon.chara != null && icon.chara.timelineId == timelineId)
                {
                    return icon;
                }
            }
            return null;
        }
    }
}
