/// <summary>
/// Names four rooms by identifier, F_01 through F_04, in declaration order.
/// </summary>
public enum RoomName {
  F_01,
  F_02,
  F_03,
  F_04
}
