/*
 * Queues asset loads for a battle and tracks when they finish. Callers register sprites,
 * GameObjects and audio clips in either a sync list or an async list, and asset bundles in a
 * single bundle list. Each registration replaces a completion callback on the given loader; that
 * callback writes the result into the caller's Reference and marks the entry loaded. Start hands
 * the queued loaders to AssetBundleManager. IsLoadEnd then drops finished entries and reports
 * whether the lists for that mode are empty. Bundle completions come back through
 * LoadAvaterResourceSet, which matches them to their entries by a hash of the parent name.
 */
using System.Collections.Generic;
using AssetBundles;
using UnityEngine;
using ELMERIA.Util;

namespace MelnoZa
{
    public class BattleLoadManager
    {
        /// <summary>
        /// A pending sprite load. id is the entry's position in its list when it was added, and
        /// isLoad becomes true once the loader's callback fires.
        /// </summary>
        public class SpriteStack
        {
            public int id = 0;
            public bool isLoad = false;
            public Reference<Sprite> sprite;
            public ChildrenAssetLoader loader;
        }
        public class GameObjectStack
        {
            public int id = 0;
            public bool isLoad = false;
            public Reference<GameObject> obj;
            public ChildrenAssetLoader loader;
        }
        public class AudioClipStack
        {
            public int id = 0;
            public bool isLoad = false;
            public Reference<AudioClip> clip;
            public ChildrenAssetLoader loader;
        }
        /// <summary>
        /// A pending bundle load. parentHash picks this entry when a bundle finishes, and callback
        /// receives the entry with bundleOperation filled in.
        /// </summary>
        public class AssetBundleStack
        {
            public bool isEnemy = false;
            public int id = 0;
            public bool isLoad = false;
            public ChildrenAssetLoader loader;
            public string name;
            public int parentHash;
            public AssetBundleLoadCallback callback;
            public AssetBundleOperation bundleOperation;
        }

        /// <summary>
        /// These sync lists are filled by the Add methods when sync is true and are submitted by
        /// Start(true).
        /// </summary>
        List<GameObjectStack> objectStack = new List<GameObjectStack>();
        List<SpriteStack> spriteStack = new List<SpriteStack>();
        List<AudioClipStack> audioStack = new List<AudioClipStack>();

        List<GameObjectStack> objectStackAsync = new List<GameObjectStack>();
        List<SpriteStack> spriteStackAsync = new List<SpriteStack>();
        List<AudioClipStack> audioStackAsync = new List<AudioClipStack>();
        /// <summary>
        /// The bundle list is used in both modes, by Start and by IsLoadEnd.
        /// </summary>
        List<AssetBundleStack> assetBundleStackAsync = new List<AssetBundleStack>();


        public void AddBundle(ChildrenAssetLoader loader, AssetBundleLoadCallback loadCallback, int id, string name, bool isEnemy = false)
        {
            var stack = new AssetBundleStack();
            stack.loader = loader;
            // This hash is the lookup key in LoadAvaterResourceSet. If two bundles share a parent
            // name, Find returns the first of them that is still queued.
            stack.parentHash = stack.loader.parentName.GetHashCode();
            stack.callback = loadCallback;
            // Every bundle loader reports back to this manager. The caller's callback runs later,
            // from LoadAvaterResourceSet.
            stack.loader.LoadCompCallbackAssetBundle = LoadAvaterResourceSet;
            stack.id = id;
            stack.name = name;
            stack.isEnemy = isEnemy;

            assetBundleStackAsync.Add(stack);
        }

        public void AddSprite(Reference<Sprite> referenceSprite, ChildrenAssetLoader loader, bool sync = false)
        {
            var stack = new SpriteStack();
            stack.loader = loader;
            stack.sprite = referenceSprite;
            // The lambda captures this entry, so the loader fills the caller's Reference and marks
            // only this entry loaded. The id argument is ignored.
            stack.loader.LoadCompCallbackSpriteId = (sprite, id) => { stack.sprite.value = sprite; stack.isLoad = true; };

            if (sync)
            {
                // id is the list count before the add, so three sprites get 0, 1 and 2, and the
                // loader gets the same id. IsLoadEnd removes loaded entries, so an id given after
                // that call can match an earlier one.
                stack.id = spriteStack.Count;
                stack.loader.id = stack.id;
                spriteStack.Add(stack);
            }
            else
            {
                stack.id = spriteStackAsync.Count;
                stack.loader.id = stack.id;
                spriteStackAsync.Add(stack);
            }
        }

        public void AddGameObject(Reference<GameObject> referenceGameObject, ChildrenAssetLoader loader, bool sync = false)
        {
            var stack = new GameObjectStack();
            stack.loader = loader;
            stack.obj = referenceGameObject;
            // The loaded asset arrives untyped and is cast to GameObject before it is stored.
            stack.loader.LoadCompCallbackAssetId = (obj, id) => { stack.obj.value = (GameObject)obj; stack.isLoad = true; };

            if (sync)
            {
                stack.id = objectStack.Count;
                stack.loader.id = stack.id;
                objectStack.Add(stack);
            }
            else
            {
                stack.id = objectStackAsync.Count;
                stack.loader.id = stack.id;
                objectStackAsync.Add(stack);
            }
        }

        public void AddAudioClip(Reference<AudioClip> referenceAudioClip, ChildrenAssetLoader loader, bool sync = false)
        {
            var stack = new AudioClipStack();
            stack.loader = loader;
            stack.clip = referenceAudioClip;
            // Same pattern as sprites: the callback writes the clip into the caller's Reference
            // and marks the entry loaded.
            stack.loader.LoadCompCallbackAudioId = (clip, id) => { stack.clip.value = clip; stack.isLoad = true; };

            if (sync)
            {
                stack.id = audioStack.Count;
                stack.loader.id = stack.id;
                audioStack.Add(stack);
            }
            else
            {
                stack.id = audioStackAsync.Count;
                stack.loader.id = stack.id;
                audioStackAsync.Add(stack);
            }
        }

        /// <summary>
        /// Finds the queued bundle entry whose parent hash matches the finished bundle, stores the
        /// operation, runs the caller's callback with the entry, then marks it loaded. isLoad is
        /// set after the callback, so if the callback throws, the entry stays pending and IsLoadEnd
        /// keeps returning false.
        /// </summary>
        void LoadAvaterResourceSet(AssetBundleOperation bundle)
        {
            int paretnHash = bundle.parentName.GetHashCode();
            var temp = assetBundleStackAsync.Find(data =>
            {
                return (data.parentHash == paretnHash);
            });

            if (temp != null)
            {
                temp.bundleOperation = bundle;
                temp.callback(temp);
                temp.isLoad = true;
            }
            else
            {
                // A bundle with no matching entry is only logged, and nothing is marked loaded.
                UnityEngine.Debug.LogError("LoadAvaterResourceSet : bundle is null");
            }
        }

        /// <summary>
        /// The sync flag picks which three lists are submitted: LoadAssetStorage for sync and
        /// LoadAssetAsyncStorage for async. Entries added after this call are submitted only when
        /// Start runs again, and that run submits every entry still queued.
        /// </summary>
        public void Start(bool sync = false)
        {
            if(sync)
            {
                foreach (var item in objectStack)
                {
                    AssetBundleManager.Instance.LoadAssetStorage(item.loader);
                }

                foreach (var item in spriteStack)
                {
                    AssetBundleManager.Instance.LoadAssetStorage(item.loader);
                }

                foreach (var item in audioStack)
                {
                    AssetBundleManager.Instance.LoadAssetStorage(item.loader);
                }
            }
            else
            {
                foreach (var item in objectStackAsync)
                {
                    AssetBundleManager.Instance.LoadAssetAsyncStorage(item.loader);
                }

                foreach (var item in spriteStackAsync)
                {
                    AssetBundleManager.Instance.LoadAssetAsyncStorage(item.loader);
                }

                foreach (var item in audioStackAsync)
                {
                    AssetBundleManager.Instance.LoadAssetAsyncStorage(item.loader);
                }
            }

            // Bundle loaders are submitted with the async call in both modes.
            foreach(var item in assetBundleStackAsync)
            {
                AssetBundleManager.Instance.LoadAssetAsyncStorage(item.loader);
            }
        }

        /// <summary>
        /// Each call removes loaded entries from the three lists of the chosen mode and from the
        /// bundle list. It returns true only when all four are empty, so it returns true at once if
        /// nothing was queued. The other mode's lists are left untouched.
        /// </summary>
        public bool IsLoadEnd(bool sync = false)
        {
            if (sync)
            {
                objectStack.RemoveAll(data =>
                {
                    return (data.isLoad);
                });
                spriteStack.RemoveAll(data =>
                {
                    return (data.isLoad);
                });
                audioStack.RemoveAll(data =>
                {
                    return (data.isLoad);
                });
                // Because the bundle list is checked here too, a sync check also waits for async
                // bundles.
                assetBundleStackAsync.RemoveAll(data =>
                {
                    return (data.isLoad);
                });
                return (objectStack.Count == 0 && spriteStack.Count == 0 && audioStack.Count == 0 && assetBundleStackAsync.Count == 0);
            }
            else
            {
                objectStackAsync.RemoveAll(data =>
                {
                    return (data.isLoad);
                });
                spriteStackAsync.RemoveAll(data =>
                {
                    return (data.isLoad);
                });
                audioStackAsync.RemoveAll(data =>
                {
                    return (data.isLoad);
                });
                assetBundleStackAsync.RemoveAll(data =>
                {
                    return (data.isLoad);
                });
                return (objectStackAsync.Count == 0 && spriteStackAsync.Count == 0 && audioStackAsync.Count == 0 && assetBundleStackAsync.Count == 0);
            }
        }
    }
}
