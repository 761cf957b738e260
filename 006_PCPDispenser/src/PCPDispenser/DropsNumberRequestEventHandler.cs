/*
 * Declares the handler signature taking a sender and a DropsNumberRequestEventArgs.
 */
namespace TelbeLia
{
    public delegate void DropsNumberRequestEventHandler(object sender, DropsNumberRequestEventArgs e);
}
