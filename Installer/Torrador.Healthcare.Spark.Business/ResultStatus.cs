/*
 * Carries the outcome of one analyzer check: a success flag, message and error text, and an
 * optional payload of any type.
 */
namespace Torrador.Healthcare.Spark.Business
{
    public class ResultStatus
    {
        public bool IsSuccess
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }


        public string ErrorMessage
        {
            get;
            set;
        }

        public object Data
        {
            get;
            set;
        }
    }
}
