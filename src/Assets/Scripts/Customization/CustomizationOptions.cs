// The customization tab that is open.
public enum CustomizationOptions {
    Materials_Metal,
    Materials_Matte,
    Decals,
    Horns,
    LicensePlate
}
