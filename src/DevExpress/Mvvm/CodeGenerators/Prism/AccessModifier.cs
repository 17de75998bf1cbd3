namespace DevExpress.Mvvm.CodeGenerators.Prism
{
    /// <summary>
    /// Access level of a generated member.
    /// </summary>
    enum AccessModifier
    {
        Public,
        Private,
        Protected,
        Internal
    }
}
