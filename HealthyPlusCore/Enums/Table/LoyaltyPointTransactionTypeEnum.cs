namespace HealthyPlusCore.Enums.Table;

/// <summary>
/// The clinic side stores other types too (such as points earned), as other numbers.
/// </summary>
public enum LoyaltyPointTransactionTypeEnum
{
    RedemptionOut
}
