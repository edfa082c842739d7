namespace GALREVAN.EmailService.Business
{
    public interface IEmailSettingResolver
    {
    }
}
