/*
 * Builds the object trees of three card effects (awakening, rebirth and extension) under a given
 * parent, links each effect's manager to its parts, and returns the interface component at the
 * root. Every object comes from Obj, which walks a slash path, reuses a child that already has the
 * name and adds only the components the object lacks. Set writes fields by reflection, private
 * ones included. Each builder makes a root, a "Manager" child and a "Circle" object, then the
 * parts its manager reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// The effect packages' objects as their prefabs hold them, each under its interface: the awakening (card
    /// upgrade), rebirth (limit break) and extension (fusion) effects, with the timings, card slots and blank art
    /// that their managers read. The sample scenes hold them; a production screen can hold the same.
    /// </summary>
    public static class Effects
    {
        /// <summary>The awakening effect's steps (AwakeningManager.DirectionObject, CardClose to EndCall): start and length in seconds.</summary>
        private static readonly float[,] AwakeningSteps = { { 0.1f, 1f }, { 0.5f, 1.5f }, { 2f, 0.5f }, { 2.5f, 0.5f }, { 3f, 0.5f }, { 3f, 1f }, { 3.5f, 1f }, { 4.5f, 0.1f } };

        public static Awakening.AwakeningInterface Awakening(Transform parent)
        {
            GameObject root = Obj(parent, "AwakeningScene", typeof(Awakening.AwakeningInterface));
            var manager = Obj(root.transform, "Manager", typeof(Awakening.AwakeningManager)).GetComponent<Awakening.AwakeningManager>();
            // The interface sits on the root object and reaches its manager through this field,
            // which is set by name.
            Set(root.GetComponent<Awakening.AwakeningInterface>(), "awakeningManager", manager);
            Obj(root.transform, "Circle", typeof(EffectSource.CircleSpeedChanger));
            manager.awakeningBeforCard = Obj(root.transform, "BeforCard", typeof(RectTransform), typeof(Awakening.AwakeningMaskCard)).GetComponent<Awakening.AwakeningMaskCard>();
            manager.awakeningAfterCard = Obj(root.transform, "AfterCard", typeof(RectTransform), typeof(Awakening.AwakeningMaskCard)).GetComponent<Awakening.AwakeningMaskCard>();
            // The type display gets one part and the rarity display two, named "Part 0" and "Part
            // 1".
            manager.typesObject = Types(root.transform, "Types", 1);
            manager.rarityObject = Types(root.transform, "Rarity", 2);
            foreach (string type in new[] { "RType", "RPlusType", "SRType", "SRPlusType", "SSRType", "SSRPlusType" })
            {
                // Each of the six sprite fields has the same name as its resource under
                // Awakening/, so field SSRType gets Awakening/SSRType.
                Set(manager, type, Resources.Load<Sprite>("Awakening/" + type));
            }
            // Row i becomes DirectionObject i, so the rows must follow the enum's order. i = 1
            // gives start 0.5 s and length 1.5 s; the last row, i = 7, gives start 4.5 s and
            // length 0.1 s.
            manager.directionData = Enumerable.Range(0, AwakeningSteps.GetLength(0)).Select(i => new Awakening.AwakeningManager.DirectionData
            {
                directionObject = (Awakening.AwakeningManager.DirectionObject)i, timeStart = AwakeningSteps[i, 0], timeRange = AwakeningSteps[i, 1],
            }).ToList();
            return root.GetComponent<Awakening.AwakeningInterface>();
        }

        // A rarity or type display: its parts, each a sprite that scales and fades in.
        private static Awakening.TypesAwakeningEffect Types(Transform parent, string name, int parts)
        {
            var types = Obj(parent, name, typeof(Awakening.TypesAwakeningEffect)).GetComponent<Awakening.TypesAwakeningEffect>();
            // Every part starts at scale zero, reaches scale one over 0.5 s, and gets an empty
            // StartEvent of its own.
            types.data = Enumerable.Range(0, parts).Select(i => new Awakening.TypesAwakeningEffect.ObjectData
            {
                effObject = Obj(types.transform, "Part " + i, typeof(SpriteRenderer)), beforeScale = Vector3.zero, afterScale = Vector3.one, lifeTime = 0.5f, StartEvent = new UnityEngine.Events.UnityEvent(),
            }).ToArray();
            return types;
        }

        public static Rebirth.RebirthInterface Rebirth(Transform parent)
        {
            GameObject root = Obj(parent, "RebirthScene", typeof(Rebirth.RebirthInterface));
            var manager = Obj(root.transform, "Manager", typeof(Rebirth.RebirthManager)).GetComponent<Rebirth.RebirthManager>();
            Set(root.GetComponent<Rebirth.RebirthInterface>(), "rebirthManager", manager);
            manager.rebirthCardEvent = Obj(root.transform, "CardEvent", typeof(Rebirth.RebirthCardEvent)).GetComponent<Rebirth.RebirthCardEvent>();
            Obj(root.transform, "Circle", typeof(EffectSource.CircleSpeedChanger));
            // The two cards and the card that pops up at the end are prefabs that the event clones.
            GameObject cardA = Obj(root.transform, "RebirthA", typeof(SpriteRenderer)), cardB = Obj(root.transform, "RebirthB", typeof(SpriteRenderer));
            // The manager's two targets are the very objects the card event clones, not copies of
            // them.
            manager.targetObject01 = cardA.GetComponent<SpriteRenderer>();
            manager.targetObject02 = cardB.GetComponent<SpriteRenderer>();
            GameObject pop = Obj(root.transform, "PopCard", typeof(SpriteRenderer), typeof(Rebirth.PopCard));
            Obj(pop.transform, "Particle", typeof(ParticleSystem));
            pop.GetComponent<Rebirth.PopCard>().typeMat = Obj(pop.transform, "TypeMat", typeof(Rebirth.TypeImageEvent));
            // The card event takes the two cards and the pop card as its prefabs through fields
            // set by name.
            Set(manager.rebirthCardEvent, "rebirthAPrefab", cardA);
            Set(manager.rebirthCardEvent, "rebirthBPrefab", cardB);
            Set(manager.rebirthCardEvent, "popCard", pop);
            Set(manager.rebirthCardEvent, "cardEffect", Obj(root.transform, "CardEffect", typeof(ParticleSystem), typeof(Rebirth.RebirthEffect)));
            // Switched off last, after every reference to them is set. The pop card's children,
            // Particle and TypeMat, go inactive along with it.
            foreach (GameObject prefab in new[] { cardA, cardB, pop })
            {
                prefab.SetActive(false);
            }
            return root.GetComponent<Rebirth.RebirthInterface>();
        }

        public static CharaExtend.ExtendInterface Extend(Transform parent)
        {
            GameObject root = Obj(parent, "ExtendScene", typeof(CharaExtend.ExtendInterface));
            var manager = Obj(root.transform, "Manager", typeof(CharaExtend.ExtendManager)).GetComponent<CharaExtend.ExtendManager>();
            root.GetComponent<CharaExtend.ExtendInterface>().extendManager = manager;
            manager.cardsObject = Obj(root.transform, "CardEvent", typeof(CharaExtend.CharaExtendCardEvent)).GetComponent<CharaExtend.CharaExtendCardEvent>();
            Obj(root.transform, "Circle", typeof(EffectSource.CircleSpeedChanger));
            manager.baseTarget = Obj(root.transform, "BaseCard", typeof(SpriteRenderer), typeof(CharaExtend.BaseCard)).GetComponent<SpriteRenderer>();
            // Up to ten material cards, each leaving a particle that flies to the base card.
            GameObject delete = Obj(root.transform, "DeleteEffect", typeof(CharaExtend.ExtendParticleEvent));
            // One DeleteEffect, off at first, is shared by all ten cards.
            delete.SetActive(false);
            // Ten cards, named "ExtendCard 0" to "ExtendCard 9".
            var cards = Enumerable.Range(0, 10).Select(i => Obj(root.transform, "ExtendCard " + i, typeof(SpriteRenderer), typeof(CharaExtend.ExtendCard))).ToArray();
            foreach (GameObject card in cards)
            {
                Set(card.GetComponent<CharaExtend.ExtendCard>(), "deleteObject", delete);
                // Each card points at the base card's transform.
                Set(card.GetComponent<CharaExtend.ExtendCard>(), "baceCardTransform", manager.baseTarget.transform);
            }
            // materialTarget and extendCards hold the same ten objects in the same order, so index
            // i names one card in both.
            manager.materialTarget = cards.Select(c => c.GetComponent<SpriteRenderer>()).ToArray();
            Set(manager.cardsObject, "extendCards", cards.Select(c => c.GetComponent<CharaExtend.ExtendCard>()).ToArray());
            foreach (string sequence in new[] { "sequenceObject", "sequenceBigObject", "sequenceSuperObject" })
            {
                // Each sequence object is named after the field it fills.
                Set(manager.cardsObject, sequence, Obj(root.transform, sequence, typeof(CharaExtend.TypeImageEvent)).GetComponent<CharaExtend.TypeImageEvent>());
            }
            return root.GetComponent<CharaExtend.ExtendInterface>();
        }

        /// <summary>An object at a path under the parent (each missing level made), with the components added.</summary>
        public static GameObject Obj(Transform parent, string path, params Type[] components)
        {
            Transform at = parent;
            // "Content/Memory" finds Content if an earlier call made it and creates only Memory.
            // With a null parent, the first level becomes a scene root.
            foreach (string name in path.Split('/'))
            {
                Transform next = at != null ? at.Find(name) : null;
                if (next == null)
                {
                    next = new GameObject(name).transform;
                    next.SetParent(at, false);
                }
                at = next;
            }
            // The Where is evaluated lazily as components are added, so a type listed twice, or
            // one already on the object, is added once.
            foreach (Type type in components.Where(t => at.GetComponent(t) == null))
            {
                at.gameObject.AddComponent(type);
            }
            return at.gameObject;
        }

        /// <summary>Sets a field of a component, private or not, as its prefab sets it.</summary>
        public static void Set(object target, string field, object value)
        {
            // GetField searches the runtime type, so a private field declared only in a base class
            // is not found. A name that matches no field gives null, and the SetValue call on it
            // throws a NullReferenceException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
