namespace Delta.Utilities.Authentication
{
    /// <summary>
    /// ClientConnect 0 and TextMessage 1 line up with BasicMessageTypes. Later values follow on,
    /// with ClientAddLogin at 5.
    /// </summary>
    public enum LoginMessages
    {
        ClientConnect, //!< Connect with Server
        TextMessage,   //!< Simple Textmessage

        ServerAuthenticationResult,  //!< Client Called authentication
        ClientRegister,  //!< Client Called register with username and password
        ServerRegisterResult,  //!< Client Called register with username and password

        ClientAddLogin,  //!< Client Called With generated guid - add the given one as login

    }
}
