/*
 * On Awake, walks every MeshRenderer under this object, inactive ones included, and reassigns each
 * distinct shared material's shader by looking its current shader name up again with Shader.Find,
 * falling back to defaultShaderStr when that name is not found. Material instance IDs collected in
 * _ids make each shared material handled once even when several renderers use it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FenbeNo
{
	/// <summary>
	/// マテリアルのシェーダ変更クラス
	/// </summary>
	public class ObjectMaterialSetShader : MonoBehaviour
	{
		/// <summary>
		/// シェイダ名
		/// </summary>
		public string defaultShaderStr = "Mobile/Diffuse";
		
		/// <summary>
		/// Awake処理.
		/// </summary>
		private void Awake()
		{
            MeshRenderer[] _meshs = GetComponentsInChildren<MeshRenderer>(true);
			List<int>      _ids = new List<int>();
			int _val = _meshs.Length;
			int _id  = 0;
			bool _flag = true;
			for (int i = 0; i < _val; i++)
            {
                Material[] _mats = _meshs[i].sharedMaterials;

                for (int j = 0, length = _mats.Length; j < length; j++)
                {
                    _id = _mats[j].GetInstanceID();
                    _flag = true;

                    for (int k = 0; k < _ids.Count; k++)
                    {
                        if (_ids[k] == _id)
                        {
                            _flag = false;
							break;
                        }
                    }

                    if (_flag)
                    {
                        _ids.Add(_id);

                        Shader _shader = Shader.Find(_mats[j].shader.name);
                        
						if (_shader == null)
						{
							_shader = Shader.Find(defaultShaderStr);
						}
						// Shared materials are edited, so the change reaches every renderer using
						// them.
						_mats[j].shader = _shader;
                    }
                }
            }
		}
	}
}
