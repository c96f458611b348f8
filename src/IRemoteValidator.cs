/*
 * Remote settings read by RemoteClientValidator for both sync and async remote validators.
 */
namespace Quasar.Common.Validation;

public interface IRemoteValidator
{
    string Url { get; set; }

    string Method { get; set; }

    string AdditionalFields { get; set; }
}
