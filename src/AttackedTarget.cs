/// <summary>
/// Tags an attack's target as a human or a crate, with a destroyed flag.
/// </summary>
public class AttackedTarget
{
    public enum Type
    {
        Human,
        Crate
    }

    public Type type;
    public bool isDestroyed;
}
