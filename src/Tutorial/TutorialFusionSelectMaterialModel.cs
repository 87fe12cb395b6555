/*
 * Tutorial material model whose SetGridData clears and refills Grayout with every pool card except
 * the last, then builds the grid from the full pool, that gray list and a one-element array
 * holding the first pool card. Example: a pool of 4 grays out the first 3.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tutorial
{
    
    public class TutorialFusionSelectMaterialModel : FusionSelectMaterialModel
    {
        
        private FusionModel fusionModel;
        private UserCardModel[] _cardsPool;
        private List<UserCardModel> cardsSelected;
        public TutorialFusionSelectMaterialModel(FusionModel model, CardsGridModel data, List<UserCardModel> cardsSelected)
            : base(model, data, cardsSelected)
        {
            fusionModel = model;
        }

        public TutorialFusionSelectMaterialModel(FusionModel model) : base(model)
        {
            fusionModel = model;
        }

        public override void SetGridData()
        {
            Model.Grayout.Clear();
            for (var i = 0; i < pool.Length - 1; i++)
                Model.Grayout.Add(pool[i]);

            var cardPool = new UserCardModel[1];
            cardPool[0] = pool[0];
            var data_ = new CardsGridModel(pool,Model.Grayout.ToArray(),cardPool, false);
            grid = data_;
        }
    }
}
