/*
 * Declares a GameUIController subclass that adds no members of its own.
 */
using IXVATO.C;
public class MakeBreadController : GameUIController
{


}
