namespace GALREVAN.EmailService.Business.Configs
{
    /// <summary>
    /// Shared sender settings, bound from the "EmailSettings" section.
    /// </summary>
    public class EmailSettings
    {
        public string? Sender { get; set; }

        /// <summary>
        /// Display name that goes out beside the sender address.
        /// </summary>
        public string? Name { get; set; }
    }
}
