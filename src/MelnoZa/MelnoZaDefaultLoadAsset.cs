/*
 * Maps attribute types to sprites through four lists filled in the inspector: icons, status
 * backgrounds, and timeline backgrounds for players and for enemies. Each getter casts the int id
 * to GameUtils.AttributeType, takes the first list entry whose type matches, and wraps its sprite
 * in a new Reference<Sprite>. When no entry matches it returns null, so callers must check for
 * null.
 */
namespace MelnoZa {
	using System.Collections.Generic;
	using ELMERIA.Util;
	using UnityEngine;

	public class MelnoZaDefaultLoadAsset : MonoBehaviour {
		[System.Serializable]
		public class AttributeData {
			public GameUtils.AttributeType type; //GameUtils.AttributeType から転記すること
			public Sprite sprite;
		}


		public List<AttributeData> attributeIcon = new List<AttributeData>();
		public List<AttributeData> attributeStatusBg = new List<AttributeData>();
		public List<AttributeData> attributeTimelinePlayerBg = new List<AttributeData>();
		public List<AttributeData> attributeTimelineEnemyBg = new List<AttributeData>();

		public Reference<Sprite> GetAttributeIcon(int attributeId) {
			// The cast does not check the id; an id with no entry just yields null below.
			var atrType = (GameUtils.AttributeType) attributeId;
			// Find returns the first match, so if a type appears twice the earlier entry wins.
			var attrData = attributeIcon.Find(data => data.type == atrType);
			if(attrData != null) {
				return new Reference<Sprite>() { value = attrData.sprite };
			}
			return null;
		}

		public Reference<Sprite> GetAttributeStatusBg(int attributeId) {
			var atrType = (GameUtils.AttributeType) attributeId;
			var attrData = attributeStatusBg.Find(data => data.type == atrType);
			if(attrData != null) {
				return new Reference<Sprite>() { value = attrData.sprite };
			}
			return null;
		}

		public Reference<Sprite> GetAttributeTimelineBg(int attributeId, bool isEnemy) {
			var atrType = (GameUtils.AttributeType) attributeId;
			// isEnemy only chooses which of the two timeline lists is searched.
			if(isEnemy) {
				var attrData = attributeTimelineEnemyBg.Find(data => data.type == atrType);
				if(attrData != null) {
					return new Reference<Sprite>() { value = attrData.sprite };
				}
			} else {
				var attrData = attributeTimelinePlayerBg.Find(data => data.type == atrType);
				if(attrData != null) {
					return new Reference<Sprite>() { value = attrData.sprite };
				}
			}

			return null;
		}
	}
}
