-- Tables the code reads and writes, for MariaDB/MySQL run with lower_case_table_names=1.
-- Booleans are stored as the text "True"/"False" the code binds. Re-running this file is safe.

-- Settings copies (Configs.gravaConfs / getConfsBanco)
CREATE TABLE IF NOT EXISTS confs (dirinput VARCHAR(255), versao VARCHAR(10), portabanco VARCHAR(10), servidor VARCHAR(100),
 banco VARCHAR(100), usuario VARCHAR(100), senha VARCHAR(100), removearqtemps VARCHAR(5), dirapp VARCHAR(255),
 dioutputvalneno VARCHAR(255), usaproxy VARCHAR(5), endproxy VARCHAR(100), userproxy VARCHAR(100), senhaproxy VARCHAR(100),
 portaproxy VARCHAR(10), diroutputnfeentrada VARCHAR(255), popentrada VARCHAR(100), smtpentrada VARCHAR(100),
 userentrada VARCHAR(100), passentrada VARCHAR(100), tempochecamail VARCHAR(10), addrentrada VARCHAR(255), checaentrada VARCHAR(5),
 enviaxmlmail VARCHAR(5), popmonitoramento VARCHAR(100), smtpmonitoramento VARCHAR(100), usermonitoramento VARCHAR(100),
 passmonitoramento VARCHAR(100), addrmonitoramento VARCHAR(255), processanotasabrasf VARCHAR(5), portapopentrada VARCHAR(10),
 portasmtpentrada VARCHAR(10), portapopmonitoramento VARCHAR(10), portasmtpmonitoramento VARCHAR(10), sslentrada VARCHAR(5),
 sslmonitoramento VARCHAR(5), emailredir VARCHAR(255), versaolayoutnota VARCHAR(10), somentecompdf VARCHAR(5),
 addrerrosmail VARCHAR(255), usacontigencia VARCHAR(5), seriecontigencia VARCHAR(10), envianotacontigencia VARCHAR(5),
 emailerrosnotaentrada VARCHAR(255), protocolobanco VARCHAR(100), usarepositorionotas VARCHAR(5), dirrepositorionotas VARCHAR(255),
 utilizabancointegracao VARCHAR(5), bancointegracao VARCHAR(100), manifestacienciaautomatico VARCHAR(5),
 salvatxtnotamanifestada VARCHAR(5), permitirmaisdeumainstanciadaaplicacao VARCHAR(5), md5 VARCHAR(255), addrstorage VARCHAR(255),
 usaloginunicoenvioemails VARCHAR(5), minutosenvioemails INT, salvanotadestinadaautomaticamente VARCHAR(5),
 tipomanifestosalvanotaautomatico INT, enviaboletosemail VARCHAR(5), direnviaboletosemail VARCHAR(255));
CREATE TABLE IF NOT EXISTS cnpj (cnpj VARCHAR(14), razao VARCHAR(150), codigocertificado VARCHAR(100), senhacertificado VARCHAR(100),
 ambiente VARCHAR(2), uf VARCHAR(2), usaimpressao VARCHAR(5), impressora VARCHAR(150), numcopia VARCHAR(10),
 codigocertificadonfs VARCHAR(100), senhacertificadonfs VARCHAR(100), ambientenfs VARCHAR(2), ufnfs VARCHAR(10), pathlogo VARCHAR(255),
 enviapdf VARCHAR(5), envianotas VARCHAR(5), informacoesadicionaisobsrodape TEXT, emailavisomanifestacaonota VARCHAR(255),
 imprimedadoscupomrodape VARCHAR(5), idcsc VARCHAR(10), csc VARCHAR(100));
CREATE TABLE IF NOT EXISTS liberacao (c1 VARBINARY(512), c2 VARBINARY(512), c3 VARBINARY(512), ex TEXT);

-- NF-e / NFC-e
CREATE TABLE IF NOT EXISTS notas (idnota VARCHAR(60), data_envio DATETIME, data_retrecibo DATETIME, data_impressao DATETIME,
 data_email DATETIME, data_email_cancelamento DATETIME, xmlnota LONGTEXT, xmlassinado LONGTEXT, xmlprocret LONGTEXT,
 xmlcancelamento LONGTEXT, xmlcancelamentosigned LONGTEXT, xmlinutilizacao LONGTEXT, xmlinutilizacaosigned LONGTEXT, cstat INT,
 xmotivo TEXT, nrec VARCHAR(30), dhregdpec VARCHAR(40), nregdpec VARCHAR(40), envdpec LONGTEXT, retdpec LONGTEXT,
 storage INT DEFAULT -1);
CREATE OR REPLACE VIEW view_statusnota AS SELECT DISTINCT xmotivo FROM notas;
CREATE TABLE IF NOT EXISTS atualizanotas (idnota VARCHAR(60));
CREATE TABLE IF NOT EXISTS email_notas (idnota VARCHAR(60), email TEXT);
CREATE TABLE IF NOT EXISTS impressora_especifica (idnota VARCHAR(60), impressora VARCHAR(150), copias INT);
CREATE TABLE IF NOT EXISTS carta_correcao (idnota VARCHAR(60), idevento VARCHAR(60), data_envio DATETIME, xmlassinado LONGTEXT,
 cstat INT, xmotivo TEXT, cstat_cc INT, xmotivo_cc TEXT, xmlretorno LONGTEXT, nprot VARCHAR(30), data_email DATETIME,
 data_impressao DATETIME);

-- NFS-e
CREATE TABLE IF NOT EXISTS nfs (idnota VARCHAR(100), data_envio DATETIME, data_retrecibo DATETIME, data_email DATETIME,
 data_impressao DATETIME, xmlnota LONGTEXT, xmlassinado LONGTEXT, xmlretorno LONGTEXT, xmlimpressao LONGTEXT, cstat VARCHAR(10),
 xmotivo TEXT, nrec VARCHAR(60), protocolo VARCHAR(60), cpf_cnpj VARCHAR(20), inscricaomunicipal VARCHAR(30));
CREATE TABLE IF NOT EXISTS nfs_email (idnota VARCHAR(100), email TEXT);
CREATE TABLE IF NOT EXISTS nfs_cidades (codmunicipio VARCHAR(10), nomemunicipio VARCHAR(100));
CREATE TABLE IF NOT EXISTS nfs_imp_dados (razo_social VARCHAR(150));
CREATE TABLE IF NOT EXISTS nfs_cab_imp (numero_rps INT, serie INT, tipo INT, data_emissao VARCHAR(30), natureza_operacao INT,
 optante_simples_nacional INT, incentivador_cultural INT, status INT, regime_especial_tributacao INT, tipo_ambiente_nfs INT,
 cpfcnpj_prestador VARCHAR(20), inscricao_prestador VARCHAR(30), razao_prestador VARCHAR(150), fantasia_prestador VARCHAR(150),
 endereco_prestador VARCHAR(150), numero_prestador VARCHAR(20), complemento_prestador VARCHAR(100), bairro_prestador VARCHAR(100),
 cidade_prestador VARCHAR(100), uf_prestador VARCHAR(2), cep_prestador VARCHAR(10), email_prestador VARCHAR(150),
 nome_tomador VARCHAR(150), inscricaoestatudal_tomador VARCHAR(30), cpfcnpj_tomador VARCHAR(20), inscricaomunicipal_tomador VARCHAR(30),
 endereco_tomador VARCHAR(150), numero_tomador VARCHAR(20), complemento_tomador VARCHAR(100), bairro_tomador VARCHAR(100),
 cidade_tomador VARCHAR(100), uf_tomador VARCHAR(2), cep_tomador VARCHAR(10), email_tomador VARCHAR(150),
 razaosocial_intermediario VARCHAR(150), cpfcnpj_intermediario VARCHAR(20), inscricaomunicipal_intermediario VARCHAR(30),
 codigo_obra INT, art INT, item_lista_servico VARCHAR(10), codigo_cnae VARCHAR(10), codigo_tributacao_municipio VARCHAR(30),
 discriminacao TEXT, municipio_prestacao_servico INT, valor_servicos DOUBLE, valor_deducoes DOUBLE, valor_pis DOUBLE,
 valor_cofins DOUBLE, valor_inss DOUBLE, valor_ir DOUBLE, valor_csll DOUBLE, iss_retido DOUBLE, valor_iss DOUBLE,
 valor_iss_retido DOUBLE, outras_retencoes DOUBLE, base_calculo DOUBLE, aliquota DOUBLE, valor_liquido_nfs DOUBLE,
 desconto_incondicionado DOUBLE, desconto_condicionado DOUBLE, natureza_operacao_desc VARCHAR(100),
 codigo_verificacao_autenticidade VARCHAR(60), data_emissao_rps VARCHAR(30), numero_nota INT, outras_informacoes TEXT,
 iss_retido_desc VARCHAR(5), chave_acesso VARCHAR(100));

-- Documents addressed to the clients (distribution service) and their events
CREATE TABLE IF NOT EXISTS resnfe (cnpj VARCHAR(14), nsu VARCHAR(20), chnfe VARCHAR(44), cpf_cnpj VARCHAR(14), xnome VARCHAR(150),
 ie VARCHAR(20), demi VARCHAR(30), tpnf VARCHAR(2), vnf DOUBLE, digval VARCHAR(60), dhrecbto VARCHAR(30), csitnfe INT, csitconf INT,
 csitconfemcurso INT, xjust TEXT, xmlsalvo VARCHAR(5), datadownload DATETIME, dataerrodownload DATETIME, cstatdownload INT,
 xmotivodownload TEXT, xmldownload LONGTEXT, xmlretdownload LONGTEXT, procnfedownload LONGTEXT, dataultimoevento DATETIME,
 csitconfultimoevento VARCHAR(5), cstatultimoevento VARCHAR(10), xmotivoultimoevento TEXT, dataconfirmacao DATETIME,
 cstatconfirmacao VARCHAR(10), xmotivoconfirmacao TEXT, xmlconfirmacao LONGTEXT, datadesconhecimento DATETIME,
 cstatdesconhecimento VARCHAR(10), xmotivodesconhecimento TEXT, xmldesconhecimento LONGTEXT, datanaorealizada DATETIME,
 cstatnaorealizada VARCHAR(10), xmotivonaorealizada TEXT, xmlnaorealizada LONGTEXT, dataciencia DATETIME, cstatciencia VARCHAR(10),
 xmotivociencia TEXT, xmlciencia LONGTEXT);
CREATE TABLE IF NOT EXISTS resnfe_outros (cnpj VARCHAR(14), nsu VARCHAR(20), chnfe VARCHAR(44), cpf_cnpj VARCHAR(14),
 xnome VARCHAR(150), ie VARCHAR(20), demi VARCHAR(30), tpnf VARCHAR(2), vnf DOUBLE, digval VARCHAR(60), dhrecbto VARCHAR(30),
 csitnfe INT, csitconf INT, csitconfemcurso INT);
CREATE TABLE IF NOT EXISTS rescanc (cnpj VARCHAR(14), nsu VARCHAR(20), chnfe VARCHAR(44), cpf_cnpj VARCHAR(14), xnome VARCHAR(150),
 ie VARCHAR(20), demi VARCHAR(30), tpnf VARCHAR(2), vnf DOUBLE, digval VARCHAR(60), dhrecbto VARCHAR(30), csitnfe INT,
 xmlproceventonfe LONGTEXT);
CREATE TABLE IF NOT EXISTS rescce (cnpj VARCHAR(14), cpf_cnpj VARCHAR(14), nsu VARCHAR(20), chnfe VARCHAR(44), dhevento VARCHAR(30),
 tpevento VARCHAR(10), nseqevento VARCHAR(5), descevento VARCHAR(100), xcorrecao TEXT, tpnf VARCHAR(2), dhrecbto VARCHAR(30),
 xmlrescce LONGTEXT);
CREATE TABLE IF NOT EXISTS resevento (chnfe VARCHAR(44), dhevento VARCHAR(30), tpevento VARCHAR(10), nseqevento VARCHAR(5),
 xevento VARCHAR(100), dhrecbto VARCHAR(30), nprot VARCHAR(30), corgao VARCHAR(5), nsu VARCHAR(20), cnpj VARCHAR(14),
 xmlresevento LONGTEXT, cpf_cnpj VARCHAR(14));
CREATE TABLE IF NOT EXISTS resmanifesto (chnfe VARCHAR(44), nsu VARCHAR(20), cnpj VARCHAR(14), dhevento VARCHAR(30),
 tpevento VARCHAR(10), nseqevento VARCHAR(5), verevento VARCHAR(10), descevento VARCHAR(100), xmlmanifesto LONGTEXT,
 cpf_cnpj VARCHAR(14));
CREATE TABLE IF NOT EXISTS cnpjnsu (cnpj VARCHAR(14), tpamb INT, veraplic VARCHAR(30), cstat INT, xmotivo TEXT, dhresp VARCHAR(30),
 indcont INT, ultnsu VARCHAR(20));
CREATE TABLE IF NOT EXISTS cnpjnsucte LIKE cnpjnsu;
CREATE TABLE IF NOT EXISTS cnpjchnfe (cnpj VARCHAR(14), tpamb INT, veraplic VARCHAR(30), cstat INT, xmotivo TEXT,
 dhresp VARCHAR(30), indcont INT, chnfe VARCHAR(44));

-- MDF-e. numero is given by the database on insert; nseqevento counts 1, 2, ... per manifest id.
CREATE TABLE IF NOT EXISTS mdfe (numero INT AUTO_INCREMENT PRIMARY KEY, cnpj VARCHAR(14), id VARCHAR(60), xml LONGTEXT,
 xmlassinado LONGTEXT, cstat VARCHAR(10), xmotivo TEXT, data_envio DATETIME, errogenerico TEXT, retenvimdfe LONGTEXT,
 consrecimdfe LONGTEXT, retconsrecimdfe LONGTEXT, data_retconsrecimdfe DATETIME, motivocancelamento TEXT, evcancmdfe LONGTEXT,
 retcancmdfe LONGTEXT, data_cancelamento DATETIME, retconssitmdfe LONGTEXT, data_retconssitmdfe DATETIME, evencmdfe LONGTEXT,
 retevencmdfe LONGTEXT, data_encerramento DATETIME);
CREATE TABLE IF NOT EXISTS mdfe_inclusao_condutor (id VARCHAR(60) NOT NULL, nseqevento INT NOT NULL AUTO_INCREMENT,
 evinccondutormdfe LONGTEXT, data_inclusao DATETIME, errogenerico TEXT, cpf VARCHAR(11), nome VARCHAR(100), cstat VARCHAR(10),
 xmotivo TEXT, retevinccondutormdf LONGTEXT, PRIMARY KEY (id, nseqevento)) ENGINE=MyISAM;
CREATE TABLE IF NOT EXISTS mdfe_config (modelo VARCHAR(5), serie VARCHAR(5), tipoemitente VARCHAR(5),
 modalidadetransporte VARCHAR(5), formaemissao VARCHAR(5));
CREATE TABLE IF NOT EXISTS codigosmunicipios (codigouf INT, nomeuf VARCHAR(2), codigomunicipio INT, nomemunicipio VARCHAR(100));
-- For the MDF-e editor windows: drivers, vehicles, trailers and toll-voucher purchases.
CREATE TABLE IF NOT EXISTS condutores (nome VARCHAR(100), cpf VARCHAR(11));
CREATE TABLE IF NOT EXISTS veiculos (nome VARCHAR(100), placa VARCHAR(10), tara INT, tprod VARCHAR(2), tpcar VARCHAR(2),
 uf VARCHAR(2));
CREATE TABLE IF NOT EXISTS reboques (placa VARCHAR(10), tara INT, capkg INT, tpcar VARCHAR(2), uf VARCHAR(2));
CREATE TABLE IF NOT EXISTS vale_pedagio (cnpj VARCHAR(14), datacompra DATETIME, idcompra VARCHAR(60), uforigem VARCHAR(2),
 municipioorigem VARCHAR(100), ufdestino VARCHAR(2), municipiodestino VARCHAR(100), placa VARCHAR(10), valorcompra DOUBLE,
 status VARCHAR(20));

-- Users of the windows (BraroLio.PerfilUsr): tipo 'admin' or other, cnpjs '|'-separated, one "True"/"False" per right.
CREATE TABLE IF NOT EXISTS usuarios (usr VARCHAR(50), pwd VARCHAR(100), tipo VARCHAR(20), cnpjs TEXT, nfeacess VARCHAR(5),
 nfeimp VARCHAR(5), nfecons VARCHAR(5), nfexml VARCHAR(5), nfesave VARCHAR(5), nfemail VARCHAR(5), cceacess VARCHAR(5),
 cceimp VARCHAR(5), ccexml VARCHAR(5), ccesave VARCHAR(5), ccemail VARCHAR(5), resnfensu VARCHAR(5), resnfeacess VARCHAR(5),
 resnfedetail VARCHAR(5), resnfemanifesta VARCHAR(5), resnfexml VARCHAR(5), resnfesave VARCHAR(5), emailacess VARCHAR(5),
 emailclear VARCHAR(5), resvelo VARCHAR(5));

-- @integracao: the tables below belong to the integration database (Configs.bancoIntegracao_), filled by another system.
CREATE TABLE IF NOT EXISTS fs_nfxml (chv_nfe VARCHAR(44), xml_nfe LONGTEXT, flg_processado INT, des_cstat VARCHAR(10),
 des_xmotivo TEXT, des_staxml TEXT, des_dirnot VARCHAR(255), xml_nfeproc LONGTEXT, xml_inu_can LONGTEXT, xml_resposta LONGTEXT,
 flg_impresso INT, flg_cancelado INT, des_xjust TEXT, xml_aux LONGTEXT, dat_evento DATETIME);
CREATE TABLE IF NOT EXISTS fs_nfcce (chv_nfe VARCHAR(44), num_cnpj VARCHAR(14), des_xtexto TEXT, id_evento INT,
 dat_evento DATETIME, flg_processado INT, flg_impresso INT, xml_assinado LONGTEXT, des_cstat VARCHAR(10), des_xmotivo TEXT,
 des_cstatcc VARCHAR(10), des_xmotivocc TEXT, xml_retorno LONGTEXT);
CREATE TABLE IF NOT EXISTS fs_nfinu (seq_inu INT, cod_uf VARCHAR(2), des_ano VARCHAR(4), num_cnpj VARCHAR(14), des_modelo VARCHAR(2),
 ser_nota INT, num_notaini INT, num_notafim INT, tip_nf VARCHAR(2), des_xtexto TEXT, flg_processado INT, id_nota VARCHAR(60),
 xml_inu LONGTEXT, xml_retorno LONGTEXT, des_cstat VARCHAR(10), des_xmotivo TEXT);
