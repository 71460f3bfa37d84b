/*
 * Shows one entity's weapon ammo as a row of sliders. SetEntity finds the entity's attack model
 * and its weapon skill. It shows one slider for AimAndHold weapons and one per unit of the
 * Resource stat otherwise, splits a fixed width across the shown sliders, and subscribes
 * UpdateAmmo to the model's ammoLeft stream. Subscriptions are kept in a list and disposed by the
 * next SetEntity or by Clear.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
  public class AmmoBar : MonoBehaviour
  {
    #region Components
    public RectTransform ammoSlidersLayout;
    public Slider[] ammoSliders;
    #endregion

    #region Injections
    [Inject]
    private AttackSystem _attackSystem;
    #endregion

    #region Consts
    private const float AMMO_SLIDERS_LAYOUT_WIDTH = 148f;
    #endregion

    #region Vars
    private int _sliders; 
    private EntityController _entityController;
    private AttackModel _attackModel;
    private List<IDisposable> _subscriptions = new List<IDisposable>();
    #endregion
    
    public void SetEntity(EntityController entityController)
    {
      // Disposing first stops the previous entity's ammoLeft stream from driving these sliders
      // after the switch.
      ClearSubscriptions();
      _entityController = entityController;
      _attackModel = _attackSystem.GetModel(_entityController.model.id);

      // On an early return the old subscriptions are already gone, but the sliders keep the active
      // state and widths from the last entity.
      if (_attackModel == null)
      {
        return;
      }

      SkillModel weaponSkill = _attackModel.weaponSkill;
      if (weaponSkill == null)
      {
        return;
      }

      float resource = weaponSkill.GetStatValue(ESkillStat.Resource);

      // Hold-type weapons use one continuous bar; any other input type gets one bar per round, so
      // Resource 6 gives six sliders.
      if (weaponSkill.inputType == ESkillInputType.AimAndHold)
      {
        _sliders = 1;
      }
      else
      {
        // The cast truncates, so a Resource of 5.9 gives 5 sliders; ammoSliders must hold at least
        // this many entries.
        _sliders = (int) resource;
      }

      // Splits the fixed width evenly, e.g. 148 / 4 sliders = 37 each.
      float width = AMMO_SLIDERS_LAYOUT_WIDTH / _sliders;
      for (int i = 0; i < _sliders; i++)
      {
        Slider slider = ammoSliders[i];
        slider.gameObject.SetActive(true);

        RectTransform sliderRectTransform = slider.GetComponent<RectTransform>();
        Vector3 sizeDelta = sliderRectTransform.sizeDelta;
        sizeDelta.x = width;
        sliderRectTransform.sizeDelta = sizeDelta;
      }

      for (int i = _sliders; i < ammoSliders.Length; i++)
      {
        Slider slider = ammoSliders[i];
        slider.gameObject.SetActive(false);
      }

      // Marks the layout for rebuild so the new widths and the changed set of active children get
      // laid out again.
      LayoutRebuilder.MarkLayoutForRebuild(ammoSlidersLayout);

      // The returned disposable goes in _subscriptions so ClearSubscriptions can stop UpdateAmmo
      // later.
      IDisposable ammoLeftDisposable = _attackModel.ammoLeft.Subscribe(UpdateAmmo);
      _subscriptions.Add(ammoLeftDisposable);
    }

    /// <summary>
    /// Maps the current ammo onto the sliders already laid out by SetEntity, so _sliders must match
    /// the weapon skill read here.
    /// </summary>
    private void UpdateAmmo(float currentAmmo)
    {
      SkillModel weaponSkill = _attackModel.weaponSkill;
      
      float resource = weaponSkill.GetStatValue(ESkillStat.Resource);
      if (weaponSkill.inputType == ESkillInputType.AimAndHold)
      {
        // Fraction of the full resource, e.g. 30 left of 60 sets the bar to 0.5.
        ammoSliders[0].value = currentAmmo / resource;
      }
      else
      {
        // Floors the ammo to whole rounds and clamps negatives to 0. With 2.7 ammo and 5 sliders,
        // sliders 0 and 1 fill and 2 to 4 empty.
        int ammo = Mathf.Max((int) currentAmmo, 0);
        for (int i = 0; i < ammo; i++)
        {
          Slider slider = ammoSliders[i];
          slider.value = 1f;
        }

        for (int i = ammo; i < _sliders; i++)
        {
          Slider slider = ammoSliders[i];
          slider.value = 0f;
        }
      }
    }

    /// <summary>
    /// Scans from the last slider backwards and recolors the fill of the first active one with a
    /// value above zero, which is the highest-index loaded bar. If none qualifies, nothing changes.
    /// </summary>
    public void ChangeColorLastClip(Color color)
    {
      for (int i = ammoSliders.Length - 1; i >= 0; i--)
      {
        if (ammoSliders[i].gameObject.activeSelf && ammoSliders[i].value > 0)
        {
          ammoSliders[i].fillRect.GetComponent<Image>().color = color;
          return;
        }
      }
    }

    public void Show()
    {
      gameObject.SetActive(true);
    }

    public void Hide()
    {
      gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the entity reference and the subscriptions are dropped; _attackModel and slider states
    /// stay as they were.
    /// </summary>
    public void Clear()
    {
      _entityController = null;
      
      ClearSubscriptions();
    }
    
    /// <summary>
    /// Each subscription is disposed and the list is then emptied, so a second call has nothing
    /// left to dispose.
    /// </summary>
    private void ClearSubscriptions()
    {
      for (int i = 0; i < _subscriptions.Count; i++)
      {
        _subscriptions[i].Dispose();
      }
      _subscriptions.Clear();
    }
  }
}
