/// <summary>
/// What a cell of a generate template places; MapGenerator.DrawGenerateTemplate reads each one.
/// </summary>
public enum GenerateTemplateDesignations
{
    I,
    C,
    B,
    K,
    DK,
    DR,
    E,
    Bl,
    S,
    US,
    SMB,
    DD,
    G,
    AB,
    L,
    S1,
    S3,
    MB,
    SB,
    U,
    FUAS,
    BB,
    RB,
    CR,
    FU,
    LR,
    IDL1,
    IDL2,
    IDL3,
    SPS,
    TH,
    FF
}
