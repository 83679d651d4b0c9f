public static class Tags
{
    /// <summary>
    /// nameof makes each value equal its own name, which must match a tag in Unity's list.
    /// </summary>
    public const string DestroyArea = nameof(DestroyArea);
    public const string Block = nameof(Block);
    public const string Wall = nameof(Wall);
}
