// State of a trucker slot (saved as its int by EmployeeManager).
public enum SlotState {
    /// <summary>
    /// These are saved as ints, so keep this order and append new states at the end.
    /// </summary>
    Empty,
    Hired,
    Forhire
}
