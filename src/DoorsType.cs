/// <summary>
/// Names nine door and security-task kinds, such as hacking, pin locks and file picking.
/// </summary>
public enum DoorsType {
  ElectricalHackingDoor,
  PinLockDoor,
  DataTransferDoor,
  DisableCameras,
  HackSecurityDoors,
  PlantingBomb,
  PickingFiles,
  CrackingDoor,
  PickFile
}
