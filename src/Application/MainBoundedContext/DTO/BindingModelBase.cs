using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Application.MainBoundedContext.DTO
{
    /// <summary>
    /// Base class of DTOs and binding models: ValidateAll checks the DataAnnotations of every property
    /// and of IValidatableObject, and keeps the messages.
    /// </summary>
    public abstract class BindingModelBase
    {
        private List<string> _errorMessages;

        public bool HasErrors
        {
            get { return ErrorMessages.Any(); }
        }

        public List<string> ErrorMessages
        {
            get { return _errorMessages ?? (_errorMessages = new List<string>()); }
        }

        public void ValidateAll()
        {
            var results = new List<ValidationResult>();

            Validator.TryValidateObject(this, new ValidationContext(this, null, null), results, true);

            _errorMessages = results.Select(result => result.ErrorMessage).ToList();
        }
    }
}
