/*
 * Keeps the list of helpers. The copy constructor deep-copies each entry through HelperModel's
 * copy constructor, and lookups go by UserMasterId.
 */
using System.Collections.Generic;
using System.Linq;

#region Implementation of IMasterModel<HelperModel>
internal class HelperMasters : Model, IMasterModel<HelperModel>
{
    public static readonly int MAX_HELPERS = 20;

    public List<HelperModel> helper_list = new List<HelperModel>();

    #region Implementation of IMasterModel<HelperModel>
    public HelperMasters(HelperMasters origin) : base(origin)
    {
        if (origin == null) { return; }
        helper_list = origin.helper_list.Select(x => new HelperModel(x)).ToList();
    }
    public HelperMasters()
    {
        
    }
    public HelperModel GetById(int id)
    {
       // First throws InvalidOperationException when no helper has this id; with duplicate ids the
       // earliest entry wins.
       return  helper_list.First(m => m.UserMasterId == id);
    }
    #endregion
    #endregion
}
