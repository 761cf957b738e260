/*
 * Maps a 32-position status layout. Values 0 to 15 are sixteen canister levels and 16 to 31 are
 * sixteen pumps. Canister level n sits at n − 1 and pump n sits at n + 15, so CanisterLevel05 is 4
 * and Pump05 is 20.
 */
namespace TelbeLia
{
    public enum E_AECPumpsLevelsStatusWord
    {
        CanisterLevel01 = 0,
        CanisterLevel02 = 1,
        CanisterLevel03 = 2,
        CanisterLevel04 = 3,

        CanisterLevel05 = 4,
        CanisterLevel06 = 5,
        CanisterLevel07 = 6,
        CanisterLevel08 = 7,

        CanisterLevel09 = 8,
        CanisterLevel10 = 9,
        CanisterLevel11 = 10,
        CanisterLevel12 = 11,

        CanisterLevel13 = 12,
        CanisterLevel14 = 13,
        CanisterLevel15 = 14,
        CanisterLevel16 = 15,

        Pump01 = 16,
        Pump02 = 17,
        Pump03 = 18,
        Pump04 = 19,
        Pump05 = 20,
        Pump06 = 21,
        Pump07 = 22,
        Pump08 = 23,
        Pump09 = 24,
        Pump10 = 25,
        Pump11 = 26,
        Pump12 = 27,
        Pump13 = 28,
        Pump14 = 29,
        Pump15 = 30,
        Pump16 = 31
    }
}
