// What a collectable mineral gives: MaterialController implements it.
public interface IMaterail
{
    int Value { get; }
}
