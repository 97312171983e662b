/// <summary>
/// An immutable triple; modules use it as (module type, related module type, positive relation).
/// </summary>
public class MTrine<T1, T2, T3> {
  public T1 First { get; private set; }
  public T2 Second { get; private set; }
  public T3 Third { get; private set; }

  public MTrine(T1 first, T2 second, T3 third) {
    First = first;
    Second = second;
    Third = third;
  }
}
