namespace GALREVAN.EmailService.Business.Configs
{
    /// <summary>
    /// Bound from the "EmailServiceSettings" section and handed to every email sender.
    /// </summary>
    public class EmailServiceSettings
    {
    }
}
