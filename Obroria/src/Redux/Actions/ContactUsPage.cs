/*
 * Actions from the contact us page; CallUsSelected carries the phone number to dial.
 */
namespace Obroria.Redux.Actions.ContactUsPage
{
    public class CallUsSelected : ReduxAction
    {
        public CallUsSelected(string phone)
        {
            Phone = phone;
        }

        public string Phone { get; }
    }

    public class CustomerCareFormSubmitted : ReduxAction
    {
    }

    public class EmailCustomerCareSelected : ReduxAction
    {
    }

    public class UploadDebugLogSelected : ReduxAction
    {
    }
}
