namespace Valtenor.Common.Commands {
    /// <summary>
    /// A command the user can type: its class carries <see cref="UserCommandAttribute"/> and its
    /// arguments are properties with <see cref="UserCommandArgumentAttribute"/>.
    /// </summary>
    public interface IUserCommand : ICommand {
    }
}
