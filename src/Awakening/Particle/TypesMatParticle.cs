/*
 * Builds a new material from the shader with this object's sprite texture as _MainTex, and assigns
 * it to the Child's particle renderer when the component starts.
 */
using UnityEngine;

namespace Awakening.Particle
{
	public class TypesMatParticle : MonoBehaviour
	{
		public GameObject Child;

		[HideInInspector]
		public Shader shader;


		private void Start ()
		{
			this.SetMatrial();
		}

		public void SetMatrial()
		{
			Texture2D tex = this.GetComponent<SpriteRenderer>().sprite.texture;
			Material mat = new Material(this.shader);
			mat.SetTexture("_MainTex", tex);

			this.Child.GetComponent<ParticleSystem>().GetComponent<Renderer>().material = mat;
		}
	}
}
