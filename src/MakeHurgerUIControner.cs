/*
 * Adds nothing to GameUIController and only gives it a separate type name.
 */
using UnityEngine;

public class MakeHurgerUIControner : GameUIController {
	
}
