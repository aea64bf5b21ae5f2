/*
 * Empty subclass that reuses GameUIController unchanged for this module.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class MakeSodaUIController : GameUIController
{
}
