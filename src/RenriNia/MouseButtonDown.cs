namespace RenriNia {
  /// <summary>
  /// Members take the values 0, 1 and 2 in declared order.
  /// </summary>
  enum MouseButtonDown { MBD_LEFT, MBD_RIGHT, MBD_MIDDLE };
}//end of namespace
