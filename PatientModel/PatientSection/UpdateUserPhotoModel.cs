/*
 * Carries a photo as base64 text; the test finds it stored unchanged.
 */
namespace PatientModel.PatientSection;

public class UpdateUserPhotoModel
{
    public string? PhotoBase64 { get; set; }
}
