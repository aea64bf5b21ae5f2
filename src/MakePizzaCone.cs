/*
 * Declares an empty subclass of GameUIController that adds no members.
 */
using UnityEngine;

public class MakePizzaCone : GameUIController
{

}
