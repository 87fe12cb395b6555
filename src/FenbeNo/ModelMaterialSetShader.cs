/*
 * When the object wakes, reassigns the shader of every shared material used by this object's
 * SkinnedMeshRenderers and MeshRenderers, including those on inactive children. SetMaterial
 * records material instance IDs so that a material shared by several renderers is processed only
 * once. Each material gets the shader that Shader.Find returns for its current shader's name, or
 * the one named by defaultShaderStr when that lookup returns null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FenbeNo
{
    /**
     * モデルを使う際に、使用されているマテリアルのシェーダを定形に変更する。
     */
    public class ModelMaterialSetShader : MonoBehaviour
    {
        /// シェーダを変更する際の基本となるstr
        public string defaultShaderStr = "Mobile/Diffuse";

        /**
         * モデルを使う際に、使用されているマテリアルのシェーダを定形に変更する。
         * @param  skins モデルで使用されている全てのskin
         * @note   重複あり
         */
        void SetMaterial(Renderer[] skins)
        {
            //シェーダ変更済みのマテリアルのID
            List<int> buf = new List<int>();
            //skinの数だけ見ていく。

            int skinMax = skins.Length;
            int materialsMax = 0;
            int materialId = 0;
            bool isChange = true;
            for (int i = 0; i < skinMax; i++)
            {
                //materialsを連続参照する場合、一旦materials変数に置いたほうが速い。
                Material[] materials = skins[i].sharedMaterials;
                // Editing sharedMaterials changes the material itself, so every renderer using it
                // sees the new shader.
                materialsMax = materials.Length;
                for (int j = 0; j < materialsMax; j++)
                {
                    //idを抜き出して、既に行われているかを探す。（#SetSharedMaterialsはidが返ってこないらしいので。）
                    materialId = materials[j].GetInstanceID();
                    isChange = true;
                    // Linear search through the processed IDs. A match marks the material as
                    // already handled.
                    for (int k = 0; k < buf.Count; k++)
                    {
                        if (buf[k] == materialId)
                        {
                            isChange = false;
                            break;
                        }
                    }
                    //新規なら、変更する
                    if (isChange)
                    {
                        //リストに追加
                        buf.Add(materialId);

                        //シェーダを変更する
                        Shader shader = Shader.Find(materials[j].shader.name);
                        // Shader.Find returns null when no shader of that name is available at
                        // runtime, so the fallback name is used instead.
                        if (shader == null)
                        {
                            shader = Shader.Find(defaultShaderStr);
                        }
                        materials[j].shader = shader;
                    }
                }
            }
        }

        /**
         * @note ここでシェーダの変更を行う。
         */
        void Awake()
        {
            //SkinnedMeshRendererとMeshRenderer
            SkinnedMeshRenderer[] skinnedMeshRenderer = GetComponentsInChildren<SkinnedMeshRenderer>(true);
            SetMaterial(skinnedMeshRenderer);

            MeshRenderer[] meshRenderer = GetComponentsInChildren<MeshRenderer>(true);
            SetMaterial(meshRenderer);
        }
    }
}
