using System.Runtime.CompilerServices;

// The survey API's calculation saves a calculated project into the document (ProProject.Save).
[assembly: InternalsVisibleTo("Stubs.SurveyCalculation")]
