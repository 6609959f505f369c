/// <summary>
/// Enumerations for building kinds and the states an enemy can be in.
/// </summary>
public enum BuildingType{Mine, Lumbercamp, Mill, Freeroam, Trap};

public enum EnemyState{AttackTown, GoingToTownCenter, AttackingUnit, AttackingBuilding, GoingToUnit, GoingToBuilding, GoingToCapture, IsCapturing, IsBeingAttacked}
