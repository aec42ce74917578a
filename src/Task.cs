/// <summary>
/// One step of a level; each level's task list ends in none.
/// </summary>
public enum Task { none, CrusherMove, CrusherCrush, CraneOperate, CarMove, DumperMove }
