-- IBGE codes of the states and towns the runs use (JalsaTo.Municipios, dbMDFE). Re-running this file is safe.
DELETE FROM codigosmunicipios;
INSERT INTO codigosmunicipios (codigouf, nomeuf, codigomunicipio, nomemunicipio) VALUES
 (35, 'SP', 3550308, 'São Paulo'), (35, 'SP', 3509502, 'Campinas'), (35, 'SP', 3548500, 'Santos'), (35, 'SP', 3518800, 'Guarulhos'),
 (52, 'GO', 5208707, 'Goiânia'), (52, 'GO', 5201405, 'Aparecida de Goiânia'), (52, 'GO', 5201108, 'Anápolis'),
 (33, 'RJ', 3304557, 'Rio de Janeiro'), (31, 'MG', 3106200, 'Belo Horizonte'), (41, 'PR', 4106902, 'Curitiba'),
 (43, 'RS', 4314902, 'Porto Alegre'), (53, 'DF', 5300108, 'Brasília'), (29, 'BA', 2927408, 'Salvador');
