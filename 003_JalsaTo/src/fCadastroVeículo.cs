namespace JalsaTo
{
    /// <summary>
    /// Traction vehicles of the manifests (table veiculos); codes as in the MDF-e road modal.
    /// </summary>
    public class fCadastroVeículo : fCadastro
    {
        public fCadastroVeículo()
            : base("Cadastro de Veículos", "veiculos", "placa", new[] { "nome", "placa", "tara", "tprod", "tpcar", "uf" },
                new[] { "Nome", "Placa", "Tara (kg)", "Tipo de Rodado (01-06)", "Tipo de Carroceria (00-05)", "UF" })
        {
        }
    }
}
