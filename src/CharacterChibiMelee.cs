/// <summary>
/// Melee component of the chibi character: UseOriginalAnimController puts back its original
/// animator controller, as the hero's does.
/// </summary>
public class CharacterChibiMelee : CharacterHeroBase
{
}
