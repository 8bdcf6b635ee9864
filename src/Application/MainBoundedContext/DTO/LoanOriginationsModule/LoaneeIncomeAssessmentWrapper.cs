/*
 * Holds a decimal Average and an int ConsecutiveCount for a loanee's income assessment.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.LoanOriginationsModule
{
    public class LoaneeIncomeAssessmentWrapper
    {

        public decimal Average { get; set; }

        public int ConsecutiveCount { get; set; }
    }
}
