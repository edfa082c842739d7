namespace GALREVAN.EmailService.Business
{
    public class EmailSettingResolver : IEmailSettingResolver
    {
    }
}
