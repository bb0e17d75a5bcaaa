/*
 * Which kind of user created or changed a record, such as a booking.
 */
namespace HealthyPlusCore.Enums;

public enum UserTypeEnum
{
    PatientUser,
    Patient
}
