/// <summary>
/// A nullable-like pair of public fields that callers set directly; built from a T? with no value,
/// Value is default(T).
/// </summary>
public struct FastNullable<T> where T : struct
{
    public bool HasValue;
    public T Value;

    public FastNullable( T v )
    {
        HasValue = true;
        Value = v;
    }

    public FastNullable( T? v )
    {
        HasValue = v.HasValue;
        Value = v.GetValueOrDefault();
    }

    public FastNullable( FastNullable<T> v )
    {
        HasValue = v.HasValue;
        Value = v.Value;
    }
}
