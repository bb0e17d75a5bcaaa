/*
 * Reasons for a ClinicMoneyTransaction, stored in its TransactionTypeId.
 */
namespace HealthyPlusCore.Enums.Table;

public enum ClinicMoneyTransactionTypeEnum
{
    PackageRecharge,
    LoyaltyRedemption
}
