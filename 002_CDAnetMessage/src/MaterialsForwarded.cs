/*
 * Maps each materials-forwarded option to a single-character code, so casting a value to char
 * gives its code, such as Email to 'E' and E_C_M_X_I to 'Z', with None a space.
 */
namespace CDAnetMessage
{
    public enum MaterialsForwarded
    {
        None = ' ',
        Email = 'E',
        Correspondence = 'C',
        Models = 'M',
        XRays = 'X',
        Images = 'I',
        E_C = 'A',
        E_M = 'B',
        E_X = 'D',
        E_I = 'F',
        C_M = 'G',
        C_X = 'H',
        C_I = 'J',
        M_X = 'K',
        M_I = 'L',
        X_I = 'N',
        E_C_M = 'O',
        E_C_X = 'P',
        E_C_I = 'Q',
        C_M_XS_C_M_I = 'R',
        M_X_I = 'T',
        E_C_M_X = 'U',
        E_C_M_I = 'V',
        E_C_X_I = 'W',
        C_M_X_I = 'Y',
        E_C_M_X_I = 'Z'
    }
}
