namespace Interactable
{
    /// <summary>
    /// Parameterless callback shapes that return nothing, a flag or a number.
    /// </summary>
    public delegate void VoidDelegate();
    public delegate bool BoolDelegate();
    public delegate float FloatDelegate();
}
