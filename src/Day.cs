/*
 * The days of the daily reward streak; the values are the day numbers of the reward table.
 */
public enum Day
{
    Day1 = 1,
    Day2 = 2,
    Day3 = 3,
    Day4 = 4,
    Day5 = 5
}
