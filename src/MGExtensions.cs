// The framework's extension namespace; the game imports it but needs none of its members.
namespace MGExtensions
{
}
