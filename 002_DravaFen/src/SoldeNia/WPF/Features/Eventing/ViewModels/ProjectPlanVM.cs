namespace SoldeNia.WPF.Features.Eventing.ViewModels;

public class ProjectPlanVM
{
}
