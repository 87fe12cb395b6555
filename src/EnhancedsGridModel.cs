/*
 * Grid data for enhanced armor, shaped like CardsGridModel: a pool, a top set and a gray set of
 * UserEnhancedArmorModel. The pool setter is protected, so only constructors and subclasses
 * replace it. A copy holds new armor objects made by their copy constructor. After the array
 * constructor, gray is never null.
 */
using System.Linq;

public class EnhancedsGridModel : GridModelBase<UserEnhancedArmorModel>
{
    private UserEnhancedArmorModel[] _cardsPool;

    public EnhancedsGridModel(EnhancedsGridModel origin) : base(origin)
    {
        if (origin == null) return;
        _cardsPool = origin._cardsPool.Select(x => new UserEnhancedArmorModel(x)).ToArray();
    }

    public EnhancedsGridModel(UserEnhancedArmorModel[] cardsPool, UserEnhancedArmorModel[] alreadySelected, UserEnhancedArmorModel[] topCards, bool upgradableCards = false)
    {
        if (upgradableCards)
        {
            pool = cardsPool;
        }
        else
        {
            pool = cardsPool;
        }
        this.top = topCards;
        gray = alreadySelected ?? new UserEnhancedArmorModel[0];
    }
    public EnhancedsGridModel() : base()
    {
    }

    public UserEnhancedArmorModel[] pool
    {
        get { return _cardsPool; }
        protected set { _cardsPool = value; }
    }
}
