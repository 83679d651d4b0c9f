/// <summary>
/// Maps an easing progress value t to an eased value.
/// </summary>
public interface IEase
{
    float Get(float t);
}
