// The model of the armament fusion result screen: the fusion state before the request and after
// it (base, materials, exp and cost).
public class AddArmorFusionResultModel : Model
{
    public AddArmorFusionModel before;
    public AddArmorFusionModel after;

    public AddArmorFusionResultModel(AddArmorFusionModel before, AddArmorFusionModel after)
    {
        this.before = before;
        this.after = after;
    }
}
