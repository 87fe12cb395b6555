/*
 * Holds the state of the card pickers: the candidate pool, the current base, the material slots,
 * exclusions, the owning PushLimitsModel and the picker's operation. SelectCard toggles the target
 * that matches the operation; Init, Request and Update do nothing.
 */
using System.Collections;
using UnityEngine;
using FullSerializer;
using System.Linq;
using AW_ClassDefine;
using System.Collections.Generic;

public class PushLimitsSelectModel : IModel
{
    public UserCardModel[] cardPool
    {
        get;
        set;
    }

    public UserCardModel targetBase
    {
        get;
        protected set;
    }

    public UserCardModel[] targetMaterials
    {
        get;
        protected set;
    }

    public UserCardModel[] exclude
    {
        get;
        set;
    }

	public PushLimitsModel Model
	{
		get;
		set;
	}

    public enum SelectOperation
    {
        Base,
        MaterialAdd,
        MaterialSubstitute,
    }
    public SelectOperation selectOperation
    {
        get;
        protected set;
    }

    /// <summary>
    /// Deep-copies each card with the UserCardModel copy constructor; the arrays in origin must be
    /// non-null. Model and selectOperation are not copied, and a null origin leaves every property
    /// at its default.
    /// </summary>
    public PushLimitsSelectModel(PushLimitsSelectModel origin)
    {
        if (origin == null)
        {
            return;
        }

        this.cardPool = origin.cardPool.Select(x => new UserCardModel(x)).ToArray();
        this.targetBase = new UserCardModel(origin.targetBase);
        this.targetMaterials = origin.targetMaterials.Select(x => new UserCardModel(x)).ToArray();
        this.exclude = origin.exclude.Select(x => new UserCardModel(x)).ToArray();
    }

	/// <summary>
	/// Stores the given arrays and model by reference; exclude defaults to null.
	/// </summary>
	public PushLimitsSelectModel(PushLimitsModel pushLimitsModel, UserCardModel[] pool, UserCardModel targetBase, UserCardModel[] targetMaterials, SelectOperation operation, UserCardModel[] exclude = null)
    {
        this.Model = pushLimitsModel;
		this.cardPool = pool;
        this.targetBase = targetBase;
        this.targetMaterials = targetMaterials;
        this.selectOperation = operation;
        this.exclude = exclude;
    }

    #region IModel implementation

    public void Init(fsData json)
    {
    }

    public IEnumerator Request()
    {
        yield break;
    }

    #endregion

    #region Interface Handlers

    public IEnumerator Update()
    {
        yield break;
    }

    public void SelectCard(UserCardModel c)
    {
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
        switch (this.selectOperation)
        {
            case SelectOperation.Base:
                // Tapping the current base clears it; tapping any other card makes it the base.
                this.targetBase = c == this.targetBase ? null : c;
                break;

            case SelectOperation.MaterialAdd:
            case SelectOperation.MaterialSubstitute:
                // Only non-null slots change. Since the controller fills just the edited slot, a
                // tapped card equal to it clears the slot, and any other card replaces it.
                for (int i = 0; i < this.targetMaterials.Length; i++)
                {
                    if (this.targetMaterials[i] != null)
                    {
                        this.targetMaterials[i] = c == this.targetMaterials[i] ? null : c;
                    }
                }
                break;
        }
    }

    #endregion
}
