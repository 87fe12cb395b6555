// The game's base of models that are kept and copied whole (item types, quest lists): a Model that can be serialized.
using System;

[Serializable]
public class SystemModel : Model
{
    public SystemModel()
    {
    }

    public SystemModel(SystemModel origin) : base(origin)
    {
    }
}
