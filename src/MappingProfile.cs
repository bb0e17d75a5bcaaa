/*
 * Tells AutoMapper how stored rows become the shapes the routes send and receive: bookings and
 * money packages map both ways, while patients and refresh tokens map only outward. Any member not
 * named in a ForMember call is matched by name.
 */
using AutoMapper;
using HealthyPlusCore.Models.Security;
using HealthyPlusModel.BookingSection;
using HealthyPlusModel.PatientSection;
using HealthyPlusModel.PatientSection.PatientPackageSection;
using PatientModel.BookingSection;
using PatientModel.PatientPackageSection;
using PatientModel.PatientSection;

namespace PatientUserService;

public class MappingProfile : Profile
{
    public MappingProfile()
    {
        // ReverseMap also reverses the two renamed members, so on the way in fullName fills
        // PatientName and phoneNumber fills PatientPhone.
        CreateMap<Booking, BookingViewModel>()
            .ForMember(d => d.fullName, o => o.MapFrom(s => s.PatientName))
            .ForMember(d => d.phoneNumber, o => o.MapFrom(s => s.PatientPhone))
            .ReverseMap();
        CreateMap<PatientMoneyPackage, PatientMoneyPackageViewModel>().ReverseMap();
        CreateMap<Patient, PatientViewModel>();
        CreateMap<PatientRefreshToken, RefreshTokenDto>();
    }
}
