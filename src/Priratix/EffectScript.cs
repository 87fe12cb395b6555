/*
 * Replaces itself at Awake with a clone of the referenced prefab. The clone takes this object's
 * name and, when this object has a parent, its position, rotation, scale and parent. Then scale,
 * speed and color are applied to the clone and to every ParticleSystem in its hierarchy, and this
 * GameObject is destroyed. After Awake, Instance returns the clone, not the prefab.
 */
namespace Priratix
{
	using UnityEngine;

	public class EffectScript : MonoBehaviour
	{
#region Properties
		[SerializeField]
		private GameObject instance = null;
		[SerializeField]
		private float scale = 1.0f;
		[SerializeField]
		private float speed = 1.0f;
		[SerializeField]
		private Color color = Color.white;
#endregion

		public GameObject Instance
		{
			get
			{
				return (this.instance);
			}
		}

		// Use this for initialization
		private void Awake()
		{
			this.instance = GameObject.Instantiate(this.instance);
			this.instance.name = this.name;

			if (this.transform.parent != null)
			{
				this.instance.transform.position = this.transform.position;
				this.instance.transform.rotation = this.transform.rotation;
				// The localScale copied here is overwritten in SetChild by the scale field.
				this.instance.transform.localScale = this.transform.localScale;
				this.instance.transform.SetParent(this.transform.parent, false);
			}

			this.SetChild();

			GameObject.Destroy(this.gameObject);
		}

		// Use this for initialization
		private void Start()
		{
			
		}

		private void SetChild()
		{
			this.instance.transform.localScale = new Vector3(this.scale, this.scale, this.scale);
			var childPS = this.instance.transform.GetComponent<ParticleSystem>();

			if (childPS != null)
			{
				this.ChangeParticleSystem(childPS);
			}

			// The root's own ParticleSystem is handled just above; ChildSetting walks only the
			// descendants, so each system is adjusted once.
			ChildSetting(this.instance.transform);
		}

		/// <summary>
		/// Depth-first recursion, so children at every depth are reached, not only direct ones.
		/// </summary>
		private void ChildSetting(Transform target)
		{
			int count = target.childCount;

			for (int i = 0; i < count; ++i)
			{
				var child = target.GetChild(i);
				ChildSetting(child);

				var childPS = child.GetComponent<ParticleSystem>();

				if (childPS != null)
				{
					this.ChangeParticleSystem(childPS);
				}
			}
		}

		private void ChangeParticleSystem(ParticleSystem ps)
		{
			// The values are multiplied, not assigned: with scale 2, a start size of 0.5 becomes
			// 1, and running this twice on one system would compound.
			ps.startSize *= this.scale;
			ps.startColor = ps.startColor * this.color;
			ps.playbackSpeed *= this.speed;
		}

		public void CreateInstance(string newName)
		{
		}
	}
}
