namespace RalteRix.State
{
    /// <summary>
    /// BasicSkill (the tongue) comes first: it is the prop before any pickup. The names are icon names.
    /// </summary>
    public enum EPropType
    {
        BasicSkill,
        Bomb,
        Bullet,
        Fireball,
        MagicBall
    }
}
