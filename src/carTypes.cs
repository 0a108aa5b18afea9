/// <summary>
/// Twenty-two serializable car kinds with explicit values 0 to 21, so each name keeps its stored
/// integer even if members are reordered.
/// </summary>
[System.Serializable]
public enum carTypes
{
    hatchback = 0,
    lemans = 1,
    stockcar = 2,
    truck = 3,
    fruitninja = 4,
    sports = 5,
    sprint = 6,
    buggy = 7,
    hotrod = 8,
    sedan = 9,
    bus = 10,
    santa = 11,
    ledorean = 12,
    fourwd = 13,
    muscle = 14,
    touring = 15,
    van = 16,
    formula = 17,
    supercar = 18,
    roadster = 19,
    tf2truck = 20,
    aperture = 21
}
