/*
 * Holds no data beyond Model; copying only runs the base copy.
 */
using UnityEngine;
using QuavoVio;
using AW_MasterManager;

class GachaModel : Model
{
    public GachaModel(GachaModel origin) : base(origin)
    {
        if (origin == null) return;
    }

}
